/*
 * Exports a journal item as an HTML file and a folder of its attachments, on backslash-separated
 * paths. SaveJournal builds an HTML table from the item's readable properties and writes it to a
 * randomly named temporary file. It then settles the destination path, saves the attachments,
 * copies the temporary file into place and deletes it. GetShortFilePathIfExceedsLongPath and
 * CreateNewFileIsFileExistAlready choose final names, moving over-long paths under a short folder
 * and adding a counter to names already taken. Most failures are logged and turned into a false
 * result or an unchanged path; disk-space errors raise eDriveFullInfo, and the shared
 * m_isRaiseLongFilePath flag lets attachment saving silence onExportFileNameChanged for one path
 * call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using log4net;
using log4net.Config;
using System.Reflection;
using System.Runtime.InteropServices;
namespace HtmlWriter2
{
    internal class JournalToHtml
    {
        #region "Variables and Constructors"

        bool m_diskFullInfo;
        /// <summary>
        /// When true, the next path-shortening call may raise onExportFileNameChanged.
        /// SaveAllAttachmentsToDestFolder clears it before each of its calls, and
        /// GetShortFilePathIfExceedsLongPath sets it back to true when it finishes, so only the
        /// journal file's own redirection is reported.
        /// </summary>
        bool m_isRaiseLongFilePath;
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Event to find enough is avilable in destination folder to save files
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        /// <summary>
        /// Event raised when a destination path is too long and is moved to a shorter folder
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;
        public JournalToHtml()
        {
            m_diskFullInfo = true;
            m_isRaiseLongFilePath = true;
            // Loads log4net settings from the application configuration file.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// Raises eDriveFullInfo if a handler is attached; an exception thrown by a handler is
        /// logged with its stack trace instead of reaching the caller.
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                if (eDriveFullInfo != null)
                {
                    eDriveFullInfo();
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Every disk-space condition in this class is reported through here; a handler's exception
        /// is logged and swallowed, so the save still returns its own result.
        /// </summary>
        private void raiseEvent()
        {
            try
            {
                if (eDriveFullInfo != null)
                {
                    eDriveFullInfo();
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace); 
            }
        }
        /// <summary>
        /// Replaces each character the platform rejects in a file name with an underscore, so on
        /// Windows "Q1/Q2: plan" becomes "Q1_Q2_ plan". A null name makes the first Replace throw,
        /// which is logged, and null is returned.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameNew = filename;
            try
            {
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    sanitisedNameNew = sanitisedNameNew.Replace(c, '_');
                }
                // The backslash separates these paths even where the system allows it in a name.
                sanitisedNameNew = sanitisedNameNew.Replace('\\', '_');
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return sanitisedNameNew;
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Returns true only when the HTML file was copied to its destination and the attachment
        /// step reported success. SavedFilePath holds the last path computed, even when the save
        /// fails. When f_diskFullInfo is false the copy loop never runs, so nothing reaches the
        /// destination and the result is false.
        /// </summary>
        internal bool SaveJournal(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool loopCond = f_diskFullInfo;
            bool retvalue = false;
            SavedFilePath = null;
            FileNameChanged = false;
            string strFinalPath = null;
            StringBuilder sb = null;
            byte[] buffer = null;
            FileStream fs = null;
            Random rnd = new Random();
            string TempPath;
            // The HTML is first written under a random integer name in the temporary folder;
            // FileMode.Create overwrites any file that already has that name.
            TempPath = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar + rnd.Next() + ".html";

            try
            {
                strFinalPath = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // Trailing backslashes are trimmed, so "D:\out\" and "D:\out" both give
                // "D:\out\Name.html".
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + strFinalPath + ".html";
                JournalItem objJournal;
                // The cast throws for any message item that is not a JournalItem; the outer catch
                // logs it and the method returns false.
                objJournal = (JournalItem)p_Params.objGenericMsgItem;
                sb = new StringBuilder();
                // Every public property of the runtime type is read by reflection, so properties
                // added to the item appear in the table without changes here.
                PropertyInfo[] customFieldCollection = objJournal.GetType().GetProperties();
                sb.Append("<html><font face=\"Courier New,Arial\" size=4>");
                sb.Append("<h1 align ='center'>" + WebUtility.HtmlEncode(objJournal.Subject) + "</h1>");
                sb.Append("<body><font face=\"Courier New,Arial\" size=4>");
                sb.Append("<table border ='1' align ='center'>");
                foreach (PropertyInfo item in customFieldCollection)
                {
                    try
                    {
                        string propertyName = item.Name;
                        // Names containing _ID, RTF, ICSPath or Attachments stay out of the table;
                        // attachments are written as separate files by
                        // SaveAllAttachmentsToDestFolder.
                        if (!propertyName.Contains("_ID") && !propertyName.Contains("RTF") && !propertyName.Contains("ICSPath") && !propertyName.Contains("Attachments"))
                        {
                            var propertyValue = objJournal.GetType().GetProperty(propertyName).GetValue(objJournal, null);
                            // Null values are skipped, so the table gets no empty rows; a getter
                            // that throws loses only its own row through the inner catch.
                            if (!string.IsNullOrEmpty(propertyName) && propertyValue != null)
                            {
                                AppendProperty(propertyName, ref sb, propertyValue.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("JournalToHtml->SaveJournal :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }
                sb.Append("</table></html>");
                fs = new FileStream(TempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file starts directly
                // with the markup.
                buffer = Encoding.UTF8.GetBytes(sb.ToString());
                fs.Write(buffer, 0, buffer.Length);
                // The stream is closed before File.Copy reads the temporary file, and the variable
                // is set to null so the finally block does not dispose it again.
                fs.Dispose();
                fs = null;
                buffer = null;
                // Shortening runs before the attachments are saved and before character cleanup;
                // it may also rename the path when the file already exists, for example Name.html
                // to Name(1).html.
                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                // The attachment folder is derived again from p_Params, not from SavedFilePath.
                bool isAttachmentsSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);
                // Cleanup runs after shortening, so the characters it replaces never change the
                // length check.
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);
                // Every branch of the body breaks, so the copy is tried at most once; the loop
                // only decides whether the copy is attempted at all.
                while (loopCond)
                {
                    try
                    {
                        File.Copy(TempPath, SavedFilePath, true);
                        // A successful copy still reports false when any attachment failed to
                        // save.
                        retvalue = isAttachmentsSaved;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("JournalToHtml->SaveJournal :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // A disk-space failure, recognised by its message text or by the low 16
                        // bits of its HRESULT being 112, also notifies eDriveFullInfo listeners;
                        // any other failure just returns false.
                        if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            retvalue = false;

                            break;
                        }
                        else
                        {
                            retvalue = false;
                            break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->SaveJournal :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
                // The temporary file is removed on success and failure alike; the destination copy
                // does not depend on it.
                if (File.Exists(TempPath))
                {
                    File.Delete(TempPath);
                }
                sb = null;
                rnd = null;
            }
            return retvalue;
        }

        /// <summary>
        /// Adds one table row with the property name as a bold label and the value HTML-encoded, so
        /// characters such as &lt; or &amp; in the value display as text. The name is appended as
        /// it is.
        /// </summary>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>
        /// Returns true when the path, after any rename for an existing file, is longer than 242
        /// characters, and then rewrites DestinationFilePath to sit under the short folder. A null
        /// or empty input path comes back unchanged with false.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool retVal = false;
            string tempDestinationFilePath = DestinationFilePath;
            string fileName = null;
            string strPath = null;
            try
            {
                if (!String.IsNullOrEmpty(tempDestinationFilePath))
                {

                    if (File.Exists(tempDestinationFilePath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(tempDestinationFilePath);
                        tempDestinationFilePath = DestinationFilePath;
                    }
                    // The name is taken after the last backslash, so the method relies on
                    // backslash-separated paths.
                    fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        // A name with no dot makes Substring throw; the empty catch leaves
                        // fileName as the whole name and strPath null, so no extension is added
                        // back later.
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                        strPath = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    {
                    }


                    if (DestinationFilePath.Length > 242)
                    {
                        retVal = true;
                    }
                    if (retVal)
                    {
                        int intError;
                        // With no short folder given, the over-long path keeps its own folder,
                        // only the name trimming below applies, and no rename event is raised.
                        if (String.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                try
                                {
                                    Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                }
                                catch (IOException ioex)
                                {
                                    // The low 16 bits of the HRESULT give the Win32 error code;
                                    // codes 39 and 112 raise the drive-full event, and any other
                                    // IOException is ignored while the path is still redirected
                                    // into that folder.
                                    intError = Marshal.GetHRForException(ioex) & 0xFFFF;
                                    if (intError == 39 || intError == 112)
                                    {
                                        raiseEvent();
                                    }

                                }
                                // Listeners receive the redirected folder as ChangedFileName, not
                                // the full new file path.
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {

                                    if (onExportFileNameChanged != null)
                                    {
                                        ExportFileInfo objInfo = new ExportFileInfo();
                                        objInfo.OriginalFileName = tempDestinationFilePath;
                                        objInfo.ChangedFileName = ShortFolderPath;
                                        onExportFileNameChanged(objInfo);
                                    }
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                if (m_isRaiseLongFilePath)
                                {
                                    if (onExportFileNameChanged != null)
                                    {
                                        ExportFileInfo objInfo = new ExportFileInfo();
                                        objInfo.OriginalFileName = tempDestinationFilePath;
                                        objInfo.ChangedFileName = ShortFolderPath;
                                        onExportFileNameChanged(objInfo);
                                    }
                                }
                            }
                        }
                        // Example: a 250-character path with ShortFolderPath "D:\s" becomes
                        // "D:\s\" plus Message.IssueFileFolderName plus "\Name" here, with the
                        // extension still held in strPath.
                        tempDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName;
                        int templen = fileName.Length;
                        if (tempDestinationFilePath.Length > 242)
                        {
                            // Each pass drops one trailing character of the name until the path is
                            // at most 242 characters or one character of the name is left; the
                            // limit is checked before strPath is appended.
                            while (tempDestinationFilePath.Length > 242)
                            {
                                if (templen == 1)
                                {
                                    break;
                                }
                                tempDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName.Substring(0, templen - 1);
                                templen--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = tempDestinationFilePath + strPath;
                        }
                        string tempvalue;
                        tempvalue = tempDestinationFilePath + strPath;
                        // A shortened path that is already taken gets a counter suffix, as the
                        // original path did.
                        if (File.Exists(tempvalue))
                        {
                            tempvalue = CreateNewFileIsFileExistAlready(tempvalue);
                            tempDestinationFilePath = tempvalue;
                        }
                        else
                        {
                            tempDestinationFilePath = tempDestinationFilePath + strPath;
                        }

                    }
                    else
                    {
                        tempDestinationFilePath = DestinationFilePath;
                    }
                }
                DestinationFilePath = tempDestinationFilePath;
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                // Restores event reporting after every call, so a caller that cleared the flag
                // affects only this one call.
                m_isRaiseLongFilePath = true;
            }
            return retVal;
        }
        /// <summary>
        /// Tries Name(1), Name(2) and so on in the same folder until a free name is found; for
        /// "D:\out\Note.html" with Note.html and Note(1).html present, the result is
        /// "D:\out\Note(2).html". A path that does not exist comes back unchanged, and on an error
        /// the last name tried is returned.
        /// </summary>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string targetFolderPath = string.Empty;
            string tempFileName = string.Empty;
            string strExtension = string.Empty;
            int intAppendCounter;
            try
            {
                intAppendCounter = 1;
                tempFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                targetFolderPath = Path.GetDirectoryName(p_strFilePath);
                strExtension = Path.GetExtension(p_strFilePath);

                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = targetFolderPath + "\\" + tempFileName + "(" + intAppendCounter++ + ")" + strExtension;
                }
            }
            catch (Exception)
            {
            }
            return p_strFilePath;
        }
        /// <summary>
        /// Writes each attachment into a folder named after the journal file without its extension,
        /// so "D:\out\Meeting.html" gets "D:\out\Meeting\agenda.docx". Returns true when there are
        /// no attachments, when p_diskFullInfo is false, or when every write succeeded; the first
        /// failure returns false and leaves the remaining attachments unwritten.
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            bool retVal = true;
            string FileName = null;
            FileStream fileStream = null;
            try
            {
                while (p_diskFullInfo)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            // Suppresses the rename event for the folder path; it must be cleared
                            // again before each attachment because every shortening call sets it
                            // back to true.
                            m_isRaiseLongFilePath = false;
                            FileName = p_Params.DestinationFolderPath.TrimEnd('\\');
                            FileName = FileName + "\\" + RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            int intError;
                            GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref FileName);
                            FileName = RemoveInvalidCharsFromFilePath(FileName);
                            try
                            {
                                if (!Directory.Exists(FileName))
                                {
                                    Directory.CreateDirectory(FileName);
                                }

                            }
                            catch (IOException ioex)
                            {
                                // As in GetShortFilePathIfExceedsLongPath, codes 39 and 112 raise
                                // the drive-full event; other directory errors are ignored or
                                // logged, and the attachment writes below are still attempted.
                                intError = Marshal.GetHRForException(ioex) & 0xFFFF;
                                if (intError == 39 || intError == 112)
                                {
                                    raiseEvent();
                                }

                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("JournalToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }
                            string destFilePath = null;
                            foreach (Attachment attachment in p_Params.objGenericMsgItem.Attachments)
                            {
                                m_isRaiseLongFilePath = false;
                                destFilePath = null;
                                // The attachment name is cleaned as a file name, then the whole
                                // path is cleaned, and only then shortened or renamed, so an
                                // attachment matching an existing file is saved as Name(1).ext
                                // rather than overwriting it.
                                destFilePath = FileName + "\\" + RemoveInvalidCharsFromFileName(attachment.FileName);
                                destFilePath = RemoveInvalidCharsFromFilePath(destFilePath);
                                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref destFilePath);
                                using (fileStream = new FileStream(destFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    // An attachment with no byte content still produces an empty
                                    // file.
                                    if (attachment.AsArray != null)
                                        fileStream.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                }
                            }
                        }
                        retVal = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("JournalToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        // Same disk-space test as in SaveJournal; either branch ends the single
                        // attempt with false.
                        if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            retVal = false;
                            break;
                        }
                        else
                        {
                            retVal = false;
                            break;

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Message.ObjLogger.Error("JournalToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                if (fileStream != null)
                {

                    fileStream.Dispose();
                    fileStream = null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Keeps everything before the first backslash, such as a drive "C:", unchanged and
        /// replaces invalid path characters plus * " ? / &gt; &lt; : in the rest, so
        /// "C:\a?b\c:d.html" becomes "C:\a_b\c_d.html". Backslashes stay as separators. A null path
        /// or one without a backslash makes Substring throw, both parts stay null, and an empty
        /// string is returned.
        /// </summary>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string dirname = null;
            string filename = null;
            try
            {
                dirname = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                filename = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));

                foreach (char c in System.IO.Path.GetInvalidPathChars())
                {
                    filename = filename.Replace(c, '_');
                }
                filename = filename.Replace("*", "_");
                filename = filename.Replace(@"""", "_");
                filename = filename.Replace(@"?", "_");
                filename = filename.Replace(@"/", "_");
                filename = filename.Replace(@">", "_");
                filename = filename.Replace(@"<", "_");
                filename = filename.Replace(@":", "_");
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }

            return dirname + filename;

        }
        #endregion
    }
}
