/*
 * Renders a task message item as an HTML table of its public properties and saves it, with its
 * attachments, into a destination folder. SaveTask builds the page in memory and writes it to a
 * randomly named temp file. It then picks the destination with GetShortFilePathIfExceedsLongPath
 * and RemoveInvalidCharsFromFilePath, saves attachments through SaveAllAttachmentsToDestFolder
 * into a folder named after the page, copies the temp file over and deletes it. Paths over 242
 * characters are moved under ShortFolderPath and truncated, and paths already taken by a file get
 * a numbered suffix. Disk-full failures raise eDriveFullInfo, and redirected long paths raise
 * onExportFileNameChanged unless the shared m_isRaiseLongFilePath flag has been cleared.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace HtmlWriter2
{
    internal class  TaskToHtml
    {
        /// <summary>
        /// Signature of the disk-full notification; it carries no data, so subscribers only learn
        /// that a write hit a full disk, detected by Win32 code 112 or 39 or by the matching
        /// message text.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Signature of the notification sent when a long destination path is redirected under
        /// ShortFolderPath; the argument holds the original path and the new folder.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        public event ExportDriveFullInfo eDriveFullInfo;
        public event ExportFileNameChanged onExportFileNameChanged;

        private bool m_diskFullInfo = true;
        /// <summary>
        /// When true, GetShortFilePathIfExceedsLongPath raises onExportFileNameChanged on
        /// redirecting a path; SaveAllAttachmentsToDestFolder clears it before its path calls, and
        /// every GetShortFilePathIfExceedsLongPath call sets it back to true on exit.
        /// </summary>
        private bool m_isRaiseLongFilePath = true;

        public TaskToHtml()
        {
            // Loads the log4net configuration from the application's config file each time an
            // instance is built.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Provides the functionality to raise an exported event handler
        /// </summary>
        private void raiseEvent()
        {
           
            // A throwing subscriber is logged here and does not propagate, so the disk-full
            // branches in the callers still set their false result and break out.
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->raiseEvent :: "+ex.Message);
                Message.ObjLogger.Error("StackTrace :: "+ex.StackTrace);
            }
        }

        /// <summary> Removes restricted chars if found in the file name
        /// </summary>
        /// <param name="filename">Filename</param>
        /// <returns>Returns modified filename</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Starts from the input so a partly replaced name is returned if anything throws; a
            // null input makes Replace throw, which is logged, and null is returned.
            string newName = filename;
            
            try
            {
                // Every character the platform forbids in a file name becomes '_', e.g. "Q1:
                // plan?" becomes "Q1_ plan_" on Windows.
                foreach (char invalidchar in System.IO.Path.GetInvalidFileNameChars())
                {
                    newName = newName.Replace(invalidchar, '_');
                }
                // The backslash separates these paths even where the system allows it in a name.
                newName = newName.Replace('\\', '_');
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " +ex.StackTrace);
            }
            return newName;
        }

        /// <summary>
        /// Export all iCS Tasks to HTML
        /// </summary>
        /// Export TaskItems to HTML Format
        /// <param name="p_Params">CreateParams</param>
        /// <param name="SavedFilePath">Saved file path</param>
        /// <param name="FileNameChanged">Specify whether file name changed or not</param>
        /// <param name="f_diskFullInfo">specify whether disp full</param>
        /// <returns>Returns true if export successful else returns false</returns>
        internal Boolean SaveTask(CreateParams p_Params, out string SavedFilePath, out Boolean FileNameChanged,Boolean f_diskFullInfo)
        {
            // Stays false unless the final copy succeeds, and then takes the attachments' result,
            // so a failed attachment save also fails the export.
            Boolean returnType = false;
            SavedFilePath=null;
            FileNameChanged=false;
            StringBuilder filebuilder=null;
            Byte[] body=null;
            FileStream fs=null;
            string DestFileNameWithoutExt = null;
            Random randomNo = new Random();
          
            // The random number gives the temp page a name unlikely to collide in
            // TempStorageFolderPath; the path is known before the try so the finally block can
            // delete it.
            string tempFilePath = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar + randomNo.Next() + ".html";
                        
            try 
            {
                //Remove invalid chars if found in the file name
                DestFileNameWithoutExt = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);

                //DestinationFilePath
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\')+"\\" + DestFileNameWithoutExt + ".html";
                
                // An item that is not a TaskItem makes this cast throw; the outer catch logs it
                // and false is returned before the temp file or any attachment is written.
                TORTEZA.SysMessagingItems.TaskItem TaskItem = (TORTEZA.SysMessagingItems.TaskItem)p_Params.objGenericMsgItem;

                filebuilder = new StringBuilder();
                // Every public property of the runtime type is a candidate table row, in the order
                // reflection returns them.
                PropertyInfo[] infos = TaskItem.GetType().GetProperties();
                
                filebuilder.Append("<html><font face=\"Courier New,Arial\" size=4>");
                // The subject is HTML-encoded so markup in it is shown as text rather than
                // interpreted.
                filebuilder.Append("<h1 align ='center'>" + WebUtility.HtmlEncode(TaskItem.Subject) + "</h1>");
                filebuilder.Append("<body><font face=\"Courier New,Arial\" size=4>");
                
                //Table format
                filebuilder.Append("<table border ='1' align ='center'>");

                foreach (PropertyInfo obj in infos)
                {
                    try
                    {
                        string name = obj.Name;
                        // Properties whose names contain _ID, RTF, ICSPath or Attachments get no
                        // row; attachments are written as separate files instead. Matching is by
                        // substring, so a name such as HasAttachments is skipped too.
                        if (!name.Contains("_ID") && !name.Contains("RTF") && !name.Contains("ICSPath")&& !name.Contains("Attachments"))
                        {
                            var value = TaskItem.GetType().GetProperty(name).GetValue(TaskItem, null);
                            // Null values produce no row, while an empty string still produces a
                            // row with an empty value cell.
                            if (!string.IsNullOrEmpty(name) && value != null)
                            {
                                //Frame and Appending property
                                AppendProperty(name, ref filebuilder, value.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing getter only drops its own row; the loop carries on with the
                        // next property.
                        Message.ObjLogger.Error("TaskToHtml->SaveTask :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }
                filebuilder.Append("</table></html>");

                // FileMode.Create truncates any leftover file of the same random name.
                fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                body = System.Text.Encoding.UTF8.GetBytes(filebuilder.ToString());

                //Write bites to fs
                fs.Write(body, 0, body.Length);
                
                // Disposing here flushes and closes the temp file before File.Copy reads it; fs is
                // nulled so the finally block does not dispose it a second time.
                fs.Dispose();
                fs = null;
                body = null;

                //Long path
                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                               
                //Attachments
                bool isAttachmentsSaved = SaveAllAttachmentsToDestFolder(p_Params, null,SavedFilePath,f_diskFullInfo);
                // Cleaning happens after the long-path check and the attachment save, so the
                // existence check and numbering in GetShortFilePathIfExceedsLongPath ran on the
                // path before this cleanup.
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);

                // The body runs at most once, since every branch breaks; when f_diskFullInfo is
                // false the page is never copied and the result stays false.
                while (f_diskFullInfo)
                {
                    try
                    {
                        // Overwrite is allowed, although GetShortFilePathIfExceedsLongPath has
                        // already numbered the path if a file existed there.
                        File.Copy(tempFilePath, SavedFilePath, true);
                        returnType = isAttachmentsSaved;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("TaskToHtml->SaveTask :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // A full disk is recognised by the message text or by code 112 in the low
                        // 16 bits of the HRESULT; only that case notifies subscribers, and both
                        // branches fail the export.
                        if (ex.Message.Contains("There is not enough space on the disk") || (System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            returnType = false;
                            break;
                        }
                        else
                        {
                            returnType = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Anything thrown before the copy loop, such as the cast or the temp write, ends
                // here with returnType still false.
                Message.ObjLogger.Error("TaskToHtml->SaveTask :: "+ex.Message);
                Message.ObjLogger.Error("StackTrace :: "+ ex.StackTrace);
            }
            finally 
            {
                if (fs != null)
                    fs.Dispose();
                // The temp page is removed whether or not the copy succeeded.
                if (File.Exists(tempFilePath))
                    File.Delete(tempFilePath);
                    filebuilder = null;
                randomNo = null;
            }
            return returnType;
        }

        /// <summary> Provides functionality to shorten the existing long path to short path
        /// </summary>
        /// <param name="ShortFolderPath">Short folder path</param>
        /// <param name="DestinationFilePath">Destination file path</param>
        /// <returns>Returns true if success else false</returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath,ref string DestinationFilePath)
        {
            // The return value is true only when the incoming, possibly numbered, path exceeded
            // 242 characters; it does not report whether shortening worked.
            bool bLongPath = false;
            string FilePath = DestinationFilePath;
            
            string fileName = null;
            string fileNameExt = null;

            try 
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    // A path taken by an existing file gets the first free numbered name, e.g.
                    // Report.html becomes Report(1).html; File.Exists is false for directories, so
                    // attachment folder paths are not numbered here.
                    if (File.Exists(FilePath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(FilePath);
                        FilePath = DestinationFilePath;
                    }

                    fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    // With no dot in the name the first Substring throws and the catch ignores it,
                    // so fileName keeps the whole name and fileNameExt stays null, which
                    // concatenates as nothing; attachment folder paths take this route.
                    try
                    {
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));                        
                        fileNameExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception )
                    { 
                    }

                    // The 242-character limit is checked against the whole path including its
                    // extension.
                    if (DestinationFilePath.Length > 242)
                        bLongPath = true;

                    if (bLongPath)
                    {
                        // Without a ShortFolderPath the file stays in its own folder and only its
                        // name is truncated, and no event is raised.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else 
                        {
                            
                            // Otherwise the file moves into the IssueFileFolderName subfolder of
                            // ShortFolderPath, created if missing; both branches report the move,
                            // with ChangedFileName holding that folder rather than the final file
                            // path.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\')+"\\"+Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                
                                if (m_isRaiseLongFilePath)
                                {
                                    var objExport = new ExportFileInfo();
                                    objExport.OriginalFileName = FilePath;
                                    objExport.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(objExport);
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    var objExport = new ExportFileInfo();
                                    objExport.OriginalFileName = FilePath;
                                    objExport.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(objExport);

                                }
                            }

                        }

                        //Accomodate 242 chars
                        FilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName;
                        int iCursor = fileName.Length;
                        if (FilePath.Length > 242)
                        {
                            // Drops one trailing character of the base name per pass until the
                            // path without extension fits; e.g. a 200-character folder, a
                            // backslash and a 60-character name (261) is cut to a 41-character
                            // name, giving 242. The loop stops once one character is left.
                            while (FilePath.Length > 242)
                            {
                                if (iCursor == 1)
                                    break;

                                //Shorten the chars 
                                FilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName.Substring(0, iCursor - 1);
                                iCursor--;
                            }

                        }
                        else
                        {
                            DestinationFilePath = FilePath + fileNameExt;
                        }

                        // The extension is added back after truncation, and a clash with an
                        // existing file again gets a numbered suffix.
                        String TempPath = FilePath + fileNameExt;
                        if (File.Exists(TempPath))
                        {
                            TempPath = CreateNewFileIsFileExistAlready(TempPath);
                            FilePath = TempPath;
                        }
                        else
                        {
                            FilePath = FilePath + fileNameExt;
                        }

                    }
                    else
                    {
                        FilePath = DestinationFilePath;
                    }
                }

                // A null or empty input skips all of the above and is handed back unchanged.
                DestinationFilePath = FilePath;
            }
            catch (IOException Ex)
            {
                Message.ObjLogger.Error("TaskToHtml->GetShortFilePathIfExceedsLongPath :: ", Ex);
                // DestinationFilePath keeps whatever value it had when the exception hit; only
                // disk-full codes notify subscribers.
                int HR = System.Runtime.InteropServices.Marshal.GetHRForException(Ex) & 0x0000FFFF;
                if (HR == 39 || HR == 112) //	112 → ERROR_DISK_FULL (0x70) or //39 ->ERROR_HANDLE_DISK_FULL
                    raiseEvent();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // Re-enabled on every exit, including after exceptions, so a suppression set by
            // SaveAllAttachmentsToDestFolder lasts for one call only.
            m_isRaiseLongFilePath = true;
            return bLongPath;
        }

        /// <summary>
        /// Provides functionality to drop versions if file already exists
        /// Andif exists add version
        /// </summary>
        /// <param name="p_strFilePath">Destination file path</param>
        /// <returns>Returns versioned filename</returns>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string folderPath = string.Empty;
            string fileName = string.Empty;
            string fileExtension = string.Empty;
            // The counter rises from 1 against the same base name, so with Report.html and
            // Report(1).html present the result is Report(2).html.
            int count = 1;

            try
            {
                fileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                folderPath = Path.GetDirectoryName(p_strFilePath);
                fileExtension = Path.GetExtension(p_strFilePath);

                // Name, folder and extension are taken once from the original path, so suffixes
                // never stack as Report(1)(2).
                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = folderPath + "\\" + fileName + "(" + count++ + ")" + fileExtension;
                }
            }
            catch (Exception)
            {
            }
            // If splitting the path throws, the exception is swallowed and the path built so far
            // is returned.
            return p_strFilePath;
        }

        /// <summary> Provides the functionality to append the contents to the string builder
        /// </summary>
        /// <param name="p_PropertyName">Property name</param>
        /// <param name="p_objbuild">String builder object</param>
        /// <param name="p_item">Value</param>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            // The property name is inserted without encoding; in SaveTask it is a reflected
            // property name. Only the value is HTML-encoded.
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>Save all attachments to destination folder
        /// </summary>
        /// <param name="p_Params">CreateParams</param>
        /// <param name="AttchList">Attachment collection list</param>
        /// <param name="SavedFilePath">Saved file path</param>
        /// <param name="p_diskFullInfo">Specify disk full info</param>
        /// <returns>Returns true if success else false</returns>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList,string SavedFilePath,bool p_diskFullInfo)
        {
          
            // Starts true so an item with no attachments, or a null collection, reports success.
            bool returnType = true;
            string strDestFilePath = null;
            FileStream fsDestFilePath = null;
            
            try
            {
                // As in SaveTask the body runs at most once; here a false p_diskFullInfo skips the
                // save yet still returns true.
                while (p_diskFullInfo)
                {
                    try
                    {
                        
                            if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count>0)
                            {
                                // Suppresses the long-path event for the folder path;
                                // GetShortFilePathIfExceedsLongPath resets the flag on exit, hence
                                // the repeat inside the loop.
                                m_isRaiseLongFilePath = false;
                                // Attachments go into a folder named like the page without .html,
                                // beside it, e.g. Out\Report for Out\Report.html.
                                strDestFilePath = p_Params.DestinationFolderPath.TrimEnd('\\');
                                strDestFilePath = strDestFilePath + "\\" + RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                                // The folder name carries no extension, so a long folder path is
                                // truncated as one whole name.
                                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath,ref strDestFilePath);
                                strDestFilePath = RemoveInvalidCharsFromFilePath(strDestFilePath);

                                try
                                {
                                    // A failure creating the folder is logged or reported as
                                    // disk-full, but does not stop the method; the attachment
                                    // writes are still attempted.
                                    if (!Directory.Exists(strDestFilePath))
                                        Directory.CreateDirectory(strDestFilePath);
                                }
                                catch (IOException Ex)
                                {
                                    int HR = System.Runtime.InteropServices.Marshal.GetHRForException(Ex) & 0x0000FFFF;

                                    //39 ->ERROR_HANDLE_DISK_FULL or 112 ->ERROR_DISK_FULL (0x70)
                                    if (HR == 39 || HR == 112)
                                        raiseEvent();
                                }
                                catch (Exception ex)
                                {
                                    Message.ObjLogger.Error("TaskToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                    Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                                }
                                string fileName = null;

                                // Each attachment name is cleaned as a file name, the full path as
                                // a path, then shortened and numbered if a file already exists,
                                // before being written.
                                foreach (TORTEZA.SysMessagingItems.Attachment attchment in p_Params.objGenericMsgItem.Attachments)
                                {
                                    m_isRaiseLongFilePath = false;
                                    fileName = null;
                                    fileName = strDestFilePath + "\\" + RemoveInvalidCharsFromFileName(attchment.FileName);
                                    fileName = RemoveInvalidCharsFromFilePath(fileName);
                                    GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref fileName);


                                    //Save the attachments to dest path
                                    //For Task save attachments to Attachments folder
                                    using (fsDestFilePath = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        // An attachment without a byte array still leaves an empty
                                        // file, because the stream is created first.
                                        if (attchment.AsArray != null)
                                            fsDestFilePath.Write(attchment.AsArray, 0, attchment.AsArray.Length);
                                    }
                                }
                            }
                           
                        returnType = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("TaskToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        // The first failing attachment ends the save: files already written stay,
                        // and the remaining attachments are not attempted.
                        if (ex.Message.Contains("There is not enough space on the disk") || (System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            returnType = false;
                            break;
                        }
                        else {
                            returnType = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                returnType = false;
                Message.ObjLogger.Error("TaskToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally 
            {
                // The using block has already disposed each stream; disposing it again has no
                // further effect.
                if (fsDestFilePath != null)
                {
                    fsDestFilePath.Dispose();
                    fsDestFilePath = null;
                }
            }
            return returnType;
        }

        /// <summary>Removes the invalid characters and replace with underscore "_"
        /// </summary>
        /// <param name="p_strFilePath">Destination file path</param>
        /// <returns>Returns the modified file path</returns>
        public String RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string returnType = null;
            string strtrackParentDirectory = null;
           
            try
            {
                // The part before the first backslash, usually a drive such as C:, is kept as is
                // so its colon survives. A path with no backslash makes Substring throw, both
                // parts stay null, and an empty string is returned.
                returnType = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strtrackParentDirectory = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));

                foreach (char invalidchar in System.IO.Path.GetInvalidPathChars())
                {
                    strtrackParentDirectory = strtrackParentDirectory.Replace(invalidchar, '_');
                }
                // Backslashes are never replaced, so the folder structure stays; these characters
                // are replaced on top of the platform list, e.g. C:\a:b\c?.html becomes
                // C:\a_b\c_.html.
                strtrackParentDirectory = strtrackParentDirectory.Replace("*", "_");
                strtrackParentDirectory = strtrackParentDirectory.Replace("\"", "_");
                strtrackParentDirectory = strtrackParentDirectory.Replace("?", "_");
                strtrackParentDirectory = strtrackParentDirectory.Replace("/", "_");
                strtrackParentDirectory = strtrackParentDirectory.Replace(">", "_");
                strtrackParentDirectory = strtrackParentDirectory.Replace("<", "_");
                strtrackParentDirectory = strtrackParentDirectory.Replace(":", "_");
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->RemoveInvalidCharsFromFilePath :: "+ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return returnType + strtrackParentDirectory;
        }
    }
}
