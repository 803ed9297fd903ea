/*
 * Wraps MessageBox and simple WinForms dialogs for the program and checks its prerequisites. Every
 * ShowAlert overload ends in the five-argument one, which maps IconType to a MessageBoxIcon and
 * Choice to a button set. CheckPrerequisite probes the data folder and the registry for each
 * requested item, writes the result lines to a record file and shows them in one alert.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SysFramework.Tools
{
    /// <summary>
    /// Buttons of an alert; each has two names of one value.
    /// </summary>
    public enum Choice
    {
        /// <summary>
        /// Aliases share a value, so a test against Choice.YesNo also matches YESNO.
        /// </summary>
        Ok = 0,
        OK = Ok,
        YesNo = 1,
        YESNO = YesNo
    }

    public enum IconType
    {
        Info = 0,
        /// <summary>
        /// success has no icon of its own in ShowAlert and shows the information icon, like Info.
        /// </summary>
        success = 1,
        Warning = 2,
        Error = 3,
        ERROR = Error,
        Question = 4
    }

    /// <summary>
    /// What SysUtil.CheckPrerequisite checks.
    /// </summary>
    public class Requisite
    {
        /// <summary>
        /// Each true field adds one check and one result line.
        /// </summary>
        public bool AccessToFileSystem;
        public bool Outlook;
        public bool AdobeReader;
    }

    /// <summary>
    /// The program's message boxes, About dialog and prerequisite check.
    /// </summary>
    public static class SysUtil
    {
        /// <summary>
        /// The record, in the startup folder, that the prerequisite check ran.
        /// </summary>
        public const string PrerequisiteFileName = "Prerequisite.txt";

        /// <summary>
        /// Shows an OK box with the information icon and no caption.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strMessage)
        {
            return ShowAlert(p_strTitle, "", p_strMessage, Choice.Ok, IconType.Info);
        }

        public static DialogResult ShowAlert(string p_strTitle, string p_strMessage, Choice p_objChoice, IconType p_objIcon)
        {
            return ShowAlert(p_strTitle, "", p_strMessage, p_objChoice, p_objIcon);
        }

        /// <summary>
        /// A caption, when given, heads the message.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strCaption, string p_strMessage, Choice p_objChoice, IconType p_objIcon)
        {
            // Info, success and any unlisted value keep this default.
            MessageBoxIcon objIcon = MessageBoxIcon.Information;
            switch (p_objIcon)
            {
                case IconType.Warning: objIcon = MessageBoxIcon.Warning; break;
                case IconType.Error: objIcon = MessageBoxIcon.Error; break;
                case IconType.Question: objIcon = MessageBoxIcon.Question; break;
            }
            // With caption "Done" and message "3 files", the text is "Done", a line break, then "3
            // files". A null or empty caption leaves the message as it is.
            string strText = string.IsNullOrEmpty(p_strCaption) ? p_strMessage : p_strCaption + Environment.NewLine + p_strMessage;
            // Anything but YesNo or its alias gives a single OK button.
            return MessageBox.Show(strText, p_strTitle, p_objChoice == Choice.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, objIcon);
        }

        /// <summary>
        /// Shows a modal About box in which the URL is plain label text. OK, which Enter also
        /// presses, closes the box through its DialogResult, and the using block then disposes it.
        /// </summary>
        public static void ShowAboutUs(string p_strProduct, string p_strVersion, string p_strUrl, int p_iYear)
        {
            using (Form objForm = new Form())
            {
                objForm.Text = "About " + p_strProduct;
                objForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                objForm.StartPosition = FormStartPosition.CenterParent;
                objForm.MaximizeBox = false;
                objForm.MinimizeBox = false;
                objForm.ClientSize = new Size(360, 150);
                Label objLabel = new Label();
                objLabel.SetBounds(12, 12, 336, 60);
                objLabel.Text = p_strProduct + Environment.NewLine + "Version " + p_strVersion + Environment.NewLine + "Copyright © " + p_iYear;
                Label objLink = new Label();
                objLink.SetBounds(12, 76, 336, 20);
                objLink.Text = p_strUrl;
                Button objOk = new Button();
                objOk.SetBounds(268, 112, 80, 26);
                objOk.Text = "OK";
                objOk.DialogResult = DialogResult.OK;
                objForm.AcceptButton = objOk;
                objForm.Controls.AddRange(new Control[] { objLabel, objLink, objOk });
                objForm.ShowDialog();
            }
        }

        /// <summary>
        /// Checks what p_objRequisite asks for and shows the outcome. With p_checkOnce the check
        /// is a one-off that always runs (the menu's); without it, it is the start-up check, which
        /// runs only while Prerequisite.txt in the startup folder does not record an earlier run.
        /// Both write that record. Returns whether the check ran.
        /// </summary>
        public static bool CheckPrerequisite(Requisite p_objRequisite, bool p_checkOnce)
        {
            string strRecord = Path.Combine(Application.StartupPath, PrerequisiteFileName);
            // A one-off check skips this test, so it runs even when the record exists; false is
            // returned only from here.
            if (!p_checkOnce && File.Exists(strRecord))
            {
                return false;
            }
            List<string> lstResult = new List<string>();
            // Starts true, so when no item is requested the alert is empty and shows the
            // information icon.
            bool bAllFound = true;
            if (p_objRequisite.AccessToFileSystem)
            {
                bool bFound = CanWriteDataFolder();
                bAllFound &= bFound;
                lstResult.Add("Access to file system: " + (bFound ? "OK" : "missing"));
            }
            if (p_objRequisite.Outlook)
            {
                bool bFound = IsInstalled("OUTLOOK.EXE", @"Outlook.Application");
                bAllFound &= bFound;
                lstResult.Add("Microsoft Outlook: " + (bFound ? "installed" : "missing"));
            }
            if (p_objRequisite.AdobeReader)
            {
                bool bFound = IsInstalled("AcroRd32.exe", @"AcroExch.Document");
                bAllFound &= bFound;
                lstResult.Add("PDF reader: " + (bFound ? "installed" : "missing"));
            }
            // The record is written whatever the outcome and overwrites an earlier one, so a
            // failed start-up check is not repeated at the next start.
            File.WriteAllLines(strRecord, lstResult);
            ShowAlert("Pre-requisite", "", string.Join(Environment.NewLine, lstResult.ToArray()), Choice.Ok, bAllFound ? IconType.success : IconType.Warning);
            return true;
        }

        /// <summary>
        /// Writes and deletes an empty probe file in the user's application-data folder; any
        /// exception along the way means no access.
        /// </summary>
        private static bool CanWriteDataFolder()
        {
            try
            {
                string strFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(strFolder);
                // The GUID in "N" form, 32 hex digits without hyphens, gives a name that no
                // existing file is expected to have.
                string strProbe = Path.Combine(strFolder, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(strProbe, "");
                File.Delete(strProbe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A program is installed when the registry names its executable or its COM class.
        /// </summary>
        private static bool IsInstalled(string p_strExe, string p_strProgId)
        {
            try
            {
                // First looks for the App Paths key for the executable under HKEY_LOCAL_MACHINE,
                // then for the ProgID key under HKEY_CLASSES_ROOT; either one present counts as
                // installed.
                using (RegistryKey objKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + p_strExe))
                {
                    if (objKey != null) return true;
                }
                using (RegistryKey objKey = Registry.ClassesRoot.OpenSubKey(p_strProgId))
                {
                    return objKey != null;
                }
            }
            catch (Exception)
            {
                // A registry error, such as denied access, counts as not installed.
                return false;
            }
        }
    }
}
