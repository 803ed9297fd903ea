/*
 * Finds the test files by walking up from the base directory until some ancestor holds a testdata
 * folder, then descends into its nested example path. NewFolder gives each caller its own empty
 * temporary directory.
 */
using System;
using System.IO;

namespace RalviLor.Tests
{
    /// <summary>
    /// The Outlook files of pst-extractor@1.12.0 that the README's setup unpacks into testdata/.
    /// </summary>
    internal static class TestData
    {
        internal static string Ost
        {
            get { return Path.Combine(Folder, "pstextractortest@outlook.com.ost"); }
        }

        internal static string Folder
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "testdata")))
                {
                    dir = dir.Parent;
                }
                return Path.Combine(dir.FullName, "testdata", "package", "example", "testdata");
            }
        }

        internal static string NewFolder()
        {
            // The GUID in "N" format is 32 hex digits without hyphens, so every call gets a
            // distinct folder name.
            string strFolder = Path.Combine(Path.GetTempPath(), "ralvilor-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }
    }
}
