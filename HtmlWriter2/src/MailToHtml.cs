/*
 * Saves a Mail as an HTML file plus an attachment folder, using a CalendarToHtml instance for path
 * handling. SaveMail first writes the generated HTML to a uniquely named temporary file. It then
 * works out the final path (shortened when too long, invalid characters removed), saves the
 * attachments and copies the temporary file into place. The temporary file is deleted on every
 * path out of SaveMail. Full-disk conditions, including those the calendar converter raises, are
 * reported through eDriveFullInfo, and the converter's file-name-changed events are passed on as
 * this class's own.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using TORTEZA.SysMessagingItems;

namespace HtmlWriter2
{
    /// <summary>
    /// Saves a mail as an HTML file (its header fields, then its body) with its attachments in a
    /// folder beside it. Long paths and taken names are handled as for the other items.
    /// </summary>
    internal class MailToHtml
    {
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;

        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// The path rules (long paths, taken names, invalid characters) are the calendar
        /// converter's; its events come out as this converter's.
        /// </summary>
        private CalendarToHtml m_objPathRules;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MailToHtml()
        {
            m_objPathRules = new CalendarToHtml();
            // The calendar converter's drive-full event goes through raiseEvent, so an exception
            // thrown by a subscriber is logged rather than propagated.
            m_objPathRules.eDriveFullInfo += raiseEvent;
            m_objPathRules.onExportFileNameChanged += delegate (ExportFileInfo p_objInfo)
            {
                if (onExportFileNameChanged != null) onExportFileNameChanged(p_objInfo);
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseEvent()
        {
            // Exceptions thrown by subscribers are caught and logged, so they do not end the
            // export.
            try
            {
                if (eDriveFullInfo != null)
                {
                    eDriveFullInfo();
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("MailToHtml->raiseEvent :: " + ex.Message);
            }
        }

        public string RemoveInvalidCharsFromFileName(string filename)
        {
            return m_objPathRules.RemoveInvalidCharsFromFileName(filename);
        }

        /// <summary>
        /// Makes the folder p_strName in p_strParent and returns its path; created tells whether
        /// it was new. A full disk raises eDriveFullInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreateFolder(string p_strParent, string p_strName, out bool created)
        {
            created = false;
            // Only the parent's trailing backslashes are trimmed; p_strName is used exactly as
            // given.
            string strPath = p_strParent.TrimEnd('\\') + "\\" + p_strName;
            try
            {
                // created stays false when the folder already exists or creation fails. The path
                // is returned in every case, so a returned path does not prove the folder exists.
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                    created = true;
                }
            }
            catch (IOException IOex)
            {
                // The low 16 bits of the HRESULT are compared with two codes, and the message text
                // is checked too. Other IO errors are only logged, and exceptions that are not
                // IOException are not caught here.
                int HResult = Marshal.GetHRForException(IOex) & 0xFFFF;
                if (HResult == 39 || HResult == 112 || IOex.Message.Contains("not enough space"))
                {
                    raiseEvent();
                }
                Message.ObjLogger.Error("MailToHtml->CreateFolder :: " + IOex.Message);
            }
            return strPath;
        }

        /// <summary>
        /// Saves the mail of p_Params. SavedFilePath is where it went; FileNameChanged is set when
        /// that is not DestinationFolderPath\DestinationFileNameWithoutExtension.html.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SaveMail(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool f_isExportDone = false;
            SavedFilePath = null;
            FileNameChanged = false;
            // An empty TempStorageFolderPath falls back to the system temp folder. The temp file
            // gets a 32-digit Guid name, so separate exports do not share it.
            string strTempFolder = string.IsNullOrEmpty(p_Params.TempStorageFolderPath) ? Path.GetTempPath() : p_Params.TempStorageFolderPath;
            string strHTMLFile = Path.Combine(strTempFolder, Guid.NewGuid().ToString("N") + Message.FileExtension);
            try
            {
                Mail objMail = (Mail)p_Params.objGenericMsgItem;
                // Invalid characters are removed from the name before it is joined to the folder,
                // so strOriginal and the comparison below use the cleaned name.
                string strName = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                string strOriginal = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + strName + Message.FileExtension;
                SavedFilePath = strOriginal;
                Directory.CreateDirectory(strTempFolder);
                // The HTML is written to the temp folder first, so a failure here leaves the
                // destination untouched.
                File.WriteAllText(strHTMLFile, MailHtml(objMail), Encoding.UTF8);

                // May replace SavedFilePath with a path based on ShortFolderPath; when that
                // happens is decided by CalendarToHtml.
                m_objPathRules.GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                SavedFilePath = m_objPathRules.RemoveInvalidCharsFromFilePath(SavedFilePath);
                // Because strOriginal already holds the cleaned name, FileNameChanged reflects
                // only changes made by the two path calls above.
                FileNameChanged = SavedFilePath != strOriginal;
                // Only with f_diskFullInfo true are the attachments and the file written. With
                // false, SavedFilePath and FileNameChanged are still worked out, but the method
                // returns false.
                if (f_diskFullInfo)
                {
                    // The attachment folder is the saved path without Message.FileExtension, so
                    // X\Mail plus the extension gives the folder X\Mail.
                    SaveAttachments(objMail, SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length));
                    // overwrite is false, so an existing file at SavedFilePath makes Copy throw.
                    // The exception is caught below and false is returned, while attachments
                    // already written stay on disk.
                    File.Copy(strHTMLFile, SavedFilePath, false);
                    f_isExportDone = true;
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("MailToHtml->SaveMail :: " + ex.Message);
                // Every failure is logged; the drive-full event is raised only when the message
                // text or the low 16 bits of the HRESULT match.
                if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                {
                    raiseEvent();
                }
            }
            finally
            {
                // Runs on success and failure alike, so the temporary HTML never outlives the
                // call.
                if (File.Exists(strHTMLFile))
                {
                    File.Delete(strHTMLFile);
                }
            }
            return f_isExportDone;
        }

        /// <summary>
        /// The attachments go into a folder named like the mail's file, without its extension.
        /// </summary>
        private void SaveAttachments(Mail p_objMail, string p_strFolder)
        {
            // No folder is made for a mail without attachments.
            if (p_objMail.Attachments == null || p_objMail.Attachments.Count == 0)
            {
                return;
            }
            Directory.CreateDirectory(p_strFolder);
            foreach (Attachment attachItem in p_objMail.Attachments)
            {
                // The name falls back from FileName to DisplayName to "attachment" and is cleaned.
                // The joined path goes to CreateNewFileIsFileExistAlready, and the path it returns
                // is the one written.
                string strFile = m_objPathRules.CreateNewFileIsFileExistAlready(p_strFolder + "\\" + RemoveInvalidCharsFromFileName(attachItem.FileName ?? attachItem.DisplayName ?? "attachment"));
                File.WriteAllBytes(strFile, attachItem.AsArray ?? new byte[0]);
            }
        }

        private static string MailHtml(Mail p_objMail)
        {
            StringBuilder objSb = new StringBuilder();
            // The subject is HTML-encoded for the title. Header values below are encoded by
            // AppendProperty, while HtmlBody is inserted as is.
            objSb.Append("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(p_objMail.Subject) + "</title></head><body>");
            objSb.Append("<table border='0'>");
            // With no sender address only the name is shown; otherwise it reads "Name <address>",
            // and AppendProperty encodes the angle brackets.
            AppendProperty(objSb, "From", string.IsNullOrEmpty(p_objMail.SenderEmailAddress) ? p_objMail.SenderName : p_objMail.SenderName + " <" + p_objMail.SenderEmailAddress + ">");
            // An unset SentOn becomes null, which AppendProperty skips. A set time uses the
            // current culture's format.
            AppendProperty(objSb, "Sent", p_objMail.SentOn == DateTime.MinValue ? null : p_objMail.SentOn.ToString());
            AppendProperty(objSb, "To", p_objMail.To);
            AppendProperty(objSb, "CC", p_objMail.CC);
            AppendProperty(objSb, "Subject", p_objMail.Subject);
            string strAttachments = null;
            foreach (Attachment attachItem in p_objMail.Attachments)
            {
                // Names are joined with "; ": a.pdf and b.doc give "a.pdf; b.doc". The value stays
                // null with no attachments, so no row is written.
                strAttachments = (strAttachments == null ? "" : strAttachments + "; ") + (attachItem.FileName ?? attachItem.DisplayName);
            }
            AppendProperty(objSb, "Attachments", strAttachments);
            objSb.Append("</table><hr/>");
            // A non-empty HTML body is used raw. Otherwise the text body is encoded inside <pre>,
            // which keeps its line breaks.
            objSb.Append(!string.IsNullOrEmpty(p_objMail.HtmlBody) ? p_objMail.HtmlBody : "<pre>" + WebUtility.HtmlEncode(p_objMail.Body) + "</pre>");
            objSb.Append("</body></html>");
            return objSb.ToString();
        }

        private static void AppendProperty(StringBuilder p_objbuild, string p_PropertyName, string p_item)
        {
            // Null or empty values add no row.
            if (!string.IsNullOrEmpty(p_item))
            {
                p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b></td><td>" + WebUtility.HtmlEncode(p_item) + "</td></tr>");
            }
        }
    }
}
