/*
 * Runs SysUtil.CheckPrerequisite three times in a fixed order through a Dialogs helper. The record
 * file in the start-up folder is deleted first, so the first start-up check begins clean. After
 * that check writes the record, the second start-up call returns false, while the menu call still
 * runs.
 */
using System.IO;
using System.Windows.Forms;
using SysFramework.Tools;
using Xunit;

namespace RalviLor.Tests
{
    public class SysFrameworkTests
    {
        /// <summary>
        /// The start-up check (checkOnce false) runs and records once; the menu's (true) runs again.
        /// </summary>
        [Fact]
        public void PrerequisiteCheckRunsOnceAtStartUpAndAgainFromTheMenu()
        {
            string record = Path.Combine(Application.StartupPath, "Prerequisite.txt");
            // File.Delete does not throw when the file is absent, so the test also works on a
            // first run.
            File.Delete(record);
            Requisite requisite = new Requisite { AccessToFileSystem = true, Outlook = true, AdobeReader = true };
            Dialogs dialogs = new Dialogs();
            bool first = false, second = true, menu = false;

            dialogs.Run(() => first = SysUtil.CheckPrerequisite(requisite, false), true);
            dialogs.Run(() => second = SysUtil.CheckPrerequisite(requisite, false), true);
            dialogs.Run(() => menu = SysUtil.CheckPrerequisite(requisite, true), true);

            Assert.True(first);
            Assert.False(second);
            Assert.True(menu);
            // Across three calls, only two dialogs are expected.
            Assert.Equal(2, dialogs.Seen.Count);
            Assert.Contains("Access to file system: OK", File.ReadAllText(record));
            Assert.Contains("Microsoft Outlook: missing", dialogs.Seen[0]);
        }
    }
}
