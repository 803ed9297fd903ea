/*
 * Exports a sticky note item and its attachments as an HTML file into a destination folder.
 * SaveNote reads the note's public properties by reflection into an HTML table and writes it as
 * UTF-8 to a randomly named temporary file. It then works out the final path through
 * GetShortFilePathIfExceedsLongPath and RemoveInvalidCharsFromFilePath, saves the attachments into
 * a folder named after the note, copies the temporary file into place and deletes it. Paths over
 * 242 characters move into the Message.IssueFileFolderName subfolder of ShortFolderPath and are
 * trimmed, existing files get a numbered name, and disk-full failures raise eDriveFullInfo. The
 * shared m_isRaiseLongFilePath flag is cleared before every attachment path call, so attachment
 * paths never raise onExportFileNameChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using TORTEZA.SysMessagingItems;
using log4net.Config;
using log4net;
using TORTEZA.Writer;

namespace HtmlWriter2
{
    class StickyNoteToHtml
    {
        public delegate void ExportDriveFullInfo();
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);

        /// <summary>
        /// Raised through raiseEvent when a copy, write or folder creation fails on a full disk;
        /// exceptions from handlers are logged and swallowed.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Raised when a path over 242 characters is moved into the IssueFileFolderName subfolder;
        /// ChangedFileName carries that folder path, not the final file name.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;      

        bool m_diskFullInfo = true;
        /// <summary>
        /// Gates onExportFileNameChanged. GetShortFilePathIfExceedsLongPath sets it back to true
        /// before returning, so a caller that clears it suppresses the event for one call only.
        /// </summary>
        bool m_isRaiseLongFilePath = true;

        public StickyNoteToHtml()
        {
            // Loads the log4net settings from the application configuration each time an instance
            // is created.
            XmlConfigurator.Configure();
        }
        #region --> Events Methods <--

        /// <summary>
        /// Invokes eDriveFullInfo only when it has subscribers; a handler exception is logged
        /// instead of reaching the caller.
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
            catch(Exception ex)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }                        
        }

        /// <summary>
        /// Used by every disk-full branch in this class; handler exceptions are logged, so the
        /// caller carries on with its own failure handling.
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
                Message.ObjLogger.Error("StickyNoteToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Function which removes the Invalid characters from file name
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNamePart = filename;
            try
            {
                // Each character the platform rejects in file names becomes '_'; on Windows, "Re:
                // plan?" becomes "Re_ plan_".
                foreach (char badChar in Path.GetInvalidFileNameChars())
                {
                    sanitisedNamePart = sanitisedNamePart.Replace(badChar, '_');
                }
                // The backslash separates these paths even where the system allows it in a name.
                sanitisedNamePart = sanitisedNamePart.Replace('\\', '_');
            }
            catch (Exception ex)
            {                
                // On failure, for example a null filename, the error is logged and the input comes
                // back unchanged.
                Message.ObjLogger.Error("StickyNoteToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return sanitisedNamePart;
        }        
        /// <summary>
        /// Method which generates the .html file of the note.
        /// </summary>
        /// <param name="p_Params">CreateParams class object.</param>
        /// <param name="SavedFilePath">Path of the saved .html file.</param>
        /// <param name="FileNameChanged">Always false.</param>
        /// <param name="f_diskFullInfo">Bool value which must be true for the file to be written.</param>
        /// <returns>bool</returns>
        internal bool SaveNote(CreateParams  p_Params,out string SavedFilePath,out bool FileNameChanged,bool f_diskFullInfo)
        {            
            // Stays false unless the final copy succeeds, and even then it takes the outcome of
            // the attachment save.
            bool result = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder objbuild = null;                      
            byte[] bytes = null;
            FileStream FS = null;
            string modifiedFileName = null;            
            Random ran = new Random();
            NoteItem objNote = null;
            // The HTML is first written to a random name in the temporary folder and copied to the
            // destination later; the finally block deletes it.
            string strFileName = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar + ran.Next() + ".html";
            try
            {
                modifiedFileName = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // Trailing backslashes are trimmed from the folder before the name is joined with
                // a backslash: "D:\Out\" and "Note 1" give "D:\Out\Note 1.html".
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + modifiedFileName + ".html";

                // If the generic item is not a NoteItem, the cast throws, the outer catch logs it
                // and the method returns false.
                objNote = (NoteItem)p_Params.objGenericMsgItem;

                objbuild = new StringBuilder();
                PropertyInfo[] item = objNote.GetType().GetProperties();

                /*Check the propertise which are null or empty, remove them from HTML*/
                //Condition for null and empty
               
                objbuild.Append("<html><font face=\"Courier New,Arial\" size=4>");
                // Only the subject goes into the heading; like the row values, it is HTML-encoded.
                objbuild.Append("<h1 align ='center'>" + WebUtility.HtmlEncode(objNote.Subject) + "</h1>");                
                objbuild.Append("<body><font face=\"Courier New,Arial\" size=4>");
                objbuild.Append("<table border ='1' align ='center'>");
                
                // Each property is read inside its own try, so a failing getter is logged and
                // skipped without losing the rest of the table.
                foreach (var child in item)
                {
                    try
                    {
                        string name = child.Name;
                        // Properties whose names contain _ID, RTF, ICSPath or Attachments are left
                        // out, as is any property whose value is null; every other value is
                        // written through ToString().
                        if (!name.Contains("_ID") && !name.Contains("RTF") && !name.Contains("ICSPath") && !name.Contains("Attachments"))
                        {
                            object val = objNote.GetType().GetProperty(name).GetValue(objNote, null);
                            if (!string.IsNullOrEmpty(name) && val != null)
                            {
                                AppendProperty(name, ref objbuild, val.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("StickyNoteToHtml->SaveNote :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }

                objbuild.Append("</table></html>");
                FS = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                // Encoding.GetBytes emits no byte order mark, so the file holds only the UTF-8
                // bytes of the markup.
                bytes = Encoding.UTF8.GetBytes(objbuild.ToString());
                FS.Write(bytes, 0, bytes.Length);
                // The stream is disposed and nulled here so the temporary file is unlocked before
                // the later copy and delete, and the finally block does not dispose it again.
                FS.Dispose();
                FS = null;
                bytes = null;
                         
                // Resolves the final note path: an existing file gets a numbered name and a path
                // over 242 characters moves to the short folder. The flag is true here, so
                // onExportFileNameChanged can fire.
                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                // Attachments are saved before the note file is copied, into a folder that is
                // derived again from DestinationFolderPath and the note file name.
                bool isAttachmentsSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);
                // Runs after the length check: characters after the first backslash that are
                // invalid in paths, such as ':' or '?', become '_'.
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);
                // When f_diskFullInfo is false, nothing is copied and result stays false;
                // otherwise every branch breaks, so the body runs once.
                while (f_diskFullInfo)
                {
                    try
                    {
                        File.Copy(strFileName, SavedFilePath, true);
                        result = isAttachmentsSaved;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("StickyNoteToHtml->SaveNote :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // A disk-full failure, recognised by its message text or by the low 16
                        // bits of the HRESULT, also raises eDriveFullInfo; any other failure just
                        // returns false.
                        if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();                            
                            result = false;
                            break;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->SaveNote :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                if (FS != null) FS.Dispose();
                // The temporary file is removed on every path, whether or not the copy succeeded.
                if (File.Exists(strFileName)) File.Delete(strFileName);
                objNote = null;
                objbuild = null;
                ran = null;
            }
            return result;
        }

        /// <summary>
        /// Funtion which builds a new, shorter file path if the path exceeds 
        /// 242 Chars(subject line is more).
        /// </summary>
        /// <param name="ShortFolderPath">Folder in which the short path is created.</param>
        /// <param name="DestinationFilePath">File path, replaced by the path to use.</param>
        /// <returns>bool</returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool long_filepath = false;
            string strDestinationPath = DestinationFilePath;
            string newFilenameToUse = null;
            string strDestinationFilePath = null; // It holds the file extension.            
            try
            {
                // A null or empty path is left unchanged and the method returns false.
                if (!string.IsNullOrEmpty(strDestinationPath))
                {
                    // An existing file first gets a free numbered name, so the length test below
                    // sees the longer name; for example, a.html becomes a(1).html.
                    if (File.Exists(strDestinationPath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(strDestinationPath);
                        strDestinationPath = DestinationFilePath;
                    }

                    //get filename
                    newFilenameToUse = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    // Splits the name into stem and extension. If the name has no dot, LastIndexOf
                    // returns -1 and Substring throws, so newFilenameToUse keeps the full name and
                    // the extension stays null.
                    try
                    {
                        newFilenameToUse = newFilenameToUse.Substring(0, newFilenameToUse.LastIndexOf('.'));
                        strDestinationFilePath = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception) { }

                    //make folders as short as possible with short folder names
                    if (DestinationFilePath.Length > 242)
                    {
                        // The true result reports that the path was over the limit, even when the
                        // trimmed path stays in its original folder.
                        long_filepath = true;
                        // Without a short folder, the file stays in its own directory and only its
                        // name is trimmed.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            //Get Folder Path
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));                           
                        }
                        else
                        {
                            // With a short folder, the IssueFileFolderName subfolder is created if
                            // absent and used as the new folder; both branches raise the same
                            // event when the flag allows it.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))  // To Check the absence folder.
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo objExportFileNameChangedInfo = new ExportFileInfo();
                                    objExportFileNameChangedInfo.OriginalFileName = strDestinationPath;
                                    // The event fires before the name is trimmed and reports the
                                    // subfolder, not the final file path.
                                    objExportFileNameChangedInfo.ChangedFileName = ShortFolderPath;

                                    if (onExportFileNameChanged != null)
                                    {
                                        onExportFileNameChanged(objExportFileNameChangedInfo);
                                    }
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo objExportFileNameChangedInfo = new ExportFileInfo();
                                    objExportFileNameChangedInfo.OriginalFileName = strDestinationPath;
                                    objExportFileNameChangedInfo.ChangedFileName = ShortFolderPath;

                                    if (onExportFileNameChanged != null)
                                    {
                                        onExportFileNameChanged(objExportFileNameChangedInfo);
                                    }
                                }
                            }
                        }

                        // The new path is built from the stem only; the extension is added after
                        // trimming, so the 242 limit is applied without it.
                        strDestinationPath = ShortFolderPath.TrimEnd('\\') + "\\" + newFilenameToUse;
                        // Now Check the file name length 
                        int lenFileName = newFilenameToUse.Length;
                        if (strDestinationPath.Length > 242)
                        {
                            // Drops one character from the end of the stem per pass, until the
                            // path fits or one character is left. Example: the folder D:\S\CDTPL
                            // (10 characters) with a 240-character stem gives 251, so 9 characters
                            // are removed to reach 242, and adding .html then gives 247.
                            while (strDestinationPath.Length > 242)
                            {
                                if (lenFileName == 1)
                                    break;
                                strDestinationPath = ShortFolderPath.TrimEnd('\\') + "\\" + newFilenameToUse.Substring(0, lenFileName - 1);
                                lenFileName--;
                            }
                        }
                        else
                        {
                            // The final assignment below replaces this value with the checked,
                            // possibly numbered path.
                            DestinationFilePath = strDestinationPath + strDestinationFilePath;
                        }
                        // check whether the file is already present or NOT
                        string consolidatedFilePath = strDestinationPath + strDestinationFilePath;
                        // Moving or trimming can land on an existing file, so the combined path is
                        // numbered again if needed.
                        if (File.Exists(consolidatedFilePath))
                        {
                            consolidatedFilePath = CreateNewFileIsFileExistAlready(consolidatedFilePath);
                            strDestinationPath = consolidatedFilePath;
                        }
                        else
                        {
                            strDestinationPath = strDestinationPath + strDestinationFilePath;
                        }
                    }
                    else
                    {
                        // Paths within 242 characters keep their form, numbered if the file
                        // already existed.
                        strDestinationPath = DestinationFilePath;
                    }
                }
                DestinationFilePath = strDestinationPath;
            }
            catch (IOException ex)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                // Takes the low 16 bits of the HRESULT. Code 39 (commented as disk full) and code
                // 112 both raise eDriveFullInfo, and DestinationFilePath keeps whatever value it
                // last had.
                int errorCode = Marshal.GetHRForException(ex) & ((1 << 16) - 1);
                if (errorCode == 39) // The disk is full
                    raiseEvent();
                else if (errorCode == 112)
                    raiseEvent();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // Reset on every exit, so the suppression set by SaveAllAttachmentsToDestFolder lasts
            // for only one call.
            m_isRaiseLongFilePath = true;

            return long_filepath;
        }

        /// <summary>
        /// Function which when called creates the new file path when file path already exists.
        /// </summary>
        /// <param name="p_strFilePath">file path</param>
        /// <returns>string</returns>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string strNewFilePath = string.Empty;
            string strFilename = string.Empty;
            string strFileExtention = string.Empty;
            int fileNumber = 1;           

            try
            {
                strFilename = Path.GetFileNameWithoutExtension(p_strFilePath);
                strNewFilePath = Path.GetDirectoryName(p_strFilePath);
                strFileExtention = Path.GetExtension(p_strFilePath);                
                // Keeps the original stem and counts up until a name is free: with a.html and
                // a(1).html present, the result is a(2).html, never a(1)(1).html. A path that does
                // not exist is returned as given.
                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = strNewFilePath + @"\" + strFilename + "(" + fileNumber++ + ")" + strFileExtention;
                }
            }
            catch (Exception) { }

            // If splitting the path throws, the exception is swallowed and the path is returned as
            // it stood.
            return p_strFilePath;
        }

        /// <summary>
        /// Function which appends the property of the note to StringBuilder object.
        /// </summary>
        /// <param name="p_PropertyName"></param>
        /// <param name="p_objbuild">StringBuilder object</param>
        /// <param name="p_item"></param>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            // The property name is written as given, while the value is HTML-encoded, so values
            // containing < or & appear as text.
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>
        /// Function which Saves all the attachments to the destinationFolderPath
        /// </summary>
        /// <param name="p_Params"></param>
        /// <param name="AttchList"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_diskFullInfo"></param>
        /// <returns></returns>
        private bool SaveAllAttachmentsToDestFolder(CreateParams  p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            bool status = true;
            string strDestinationPath = null;
            FileStream objFileStream = null;
            try
            {
                // Runs only when p_diskFullInfo is true, and every branch breaks, so the body
                // executes once; when it is false, status stays true and nothing is written.
                while (p_diskFullInfo)
                {
                    try
                    {
                        // A note without attachments goes straight to success.
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            // Cleared so that this path call raises no onExportFileNameChanged;
                            // the call sets it back to true, so it is cleared again before each
                            // attachment.
                            m_isRaiseLongFilePath = false;
                            strDestinationPath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            // The attachment folder is the note's destination name without
                            // extension, for example D:\Out\Note 1 beside D:\Out\Note 1.html. An
                            // existing folder of that name is reused, because File.Exists returns
                            // false for directories.
                            strDestinationPath = strDestinationPath + "\\" + RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);

                            // Check the Whole path of the attachment should be less than 256 chars.
                            // if yes, remove the probelm character and if it is greater then make a short path and create a new folder a write the file to that folder

                            GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strDestinationPath);
                            //Remove Invalid Chars from the attachment
                            strDestinationPath = RemoveInvalidCharsFromFilePath(strDestinationPath);
                            // Create the directory
                            try
                            {
                                // A folder creation error only raises the disk-full signal here;
                                // the attachment writes that follow then fail, and the method
                                // returns false.
                                if (!Directory.Exists(strDestinationPath))
                                {
                                    Directory.CreateDirectory(strDestinationPath);
                                }
                            }
                            catch (IOException ex)
                            {
                                int errorCode = Marshal.GetHRForException(ex) & ((1 << 16) - 1);
                                if (errorCode == 39) // The disk is full
                                    raiseEvent();
                                else if (errorCode == 112)
                                    raiseEvent();
                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("StickyNoteToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }

                            string strDestindationFileName = null;
                            // Save All Attchments to the destination folder
                            foreach (Attachment attach in p_Params.objGenericMsgItem.Attachments)
                            {
                                m_isRaiseLongFilePath = false;
                                strDestindationFileName = null;
                                // Each attachment name is sanitized, placed in that folder, then
                                // shortened and numbered, so two attachments both named x.pdf end
                                // up as x.pdf and x(1).pdf.
                                strDestindationFileName = strDestinationPath + @"\" + RemoveInvalidCharsFromFileName(attach.FileName);                                
                                strDestindationFileName = RemoveInvalidCharsFromFilePath(strDestindationFileName);
                                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strDestindationFileName);

                                // FileMode.Create truncates any file at the final path; an
                                // attachment whose AsArray is null still leaves an empty file.
                                using (objFileStream = new FileStream(strDestindationFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    if (attach.AsArray != null)
                                    {
                                        objFileStream.Write(attach.AsArray, 0, attach.AsArray.Length);
                                    }
                                }
                            }
                        }
                        status = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("StickyNoteToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        // Uses the same disk-full test as SaveNote; in both outcomes the remaining
                        // attachments are skipped and the method returns false.
                        if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            status = false;
                            break;
                        }
                        else
                        {
                            status = false;
                            break;
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                status = false;
                Message.ObjLogger.Error("StickyNoteToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                if (objFileStream != null)
                {
                    objFileStream.Dispose();
                    objFileStream = null;
                }
            }

            return status;
        }

        /// <summary>
        /// Function removes the Probelm characters from the file path
        /// </summary>
        /// <param name="p_strFilePath">Path</param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string drvFolderPath = null;
            string filePath = null;
            try
            {                
                // Everything before the first backslash, such as the drive "C:", is kept as it is,
                // so its colon survives; the rest is cleaned. Example: C:\Out\a:b?.html becomes
                // C:\Out\a_b_.html.
                drvFolderPath = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                filePath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));
                foreach (char badChar in Path.GetInvalidPathChars())
                {
                    filePath = filePath.Replace(badChar, '_');                    
                }
                // These characters are replaced one by one, on top of the platform's invalid path
                // characters; backslash is not among them, so folder separators are kept.
                filePath = filePath.Replace("*", "_");
                filePath = filePath.Replace("\"", "_");
                filePath = filePath.Replace("?", "_");
                filePath = filePath.Replace("/", "_");
                filePath = filePath.Replace(">", "_");
                filePath = filePath.Replace("<", "_");
                filePath = filePath.Replace(":", "_");
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            // If the path has no backslash, the Substring call throws, the error is logged and
            // both parts remain null, so the concatenation returns an empty string.
            return drvFolderPath + filePath;
        }               
    }
}
