/*
 * Turns one calendar item into an HTML page plus a folder of its attachment files at a chosen
 * destination. SaveCalendar reads the item's public properties by reflection into an HTML table
 * and writes it to a randomly named file in a temp folder. It copies that file to the destination
 * only after the attachments are saved, then deletes the temp file. Destination paths first go
 * through character replacement, duplicate-name numbering and a length check that can move a
 * too-long path into a short folder. Listeners hear about a full disk through eDriveFullInfo and
 * about a moved path through onExportFileNameChanged, and m_isRaiseLongFilePath decides whether
 * the latter fires on the next path check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using log4net;
using log4net.Config;

namespace HtmlWriter2
{
    /// <summary>
    /// Saves a calendar item as an HTML file together with its attachments.
    /// </summary>
    internal class CalendarToHtml
    {
        #region To handle Error Message when user has selected destination folder which has less space than required for exported files.
        /// <summary>
        /// Raised with no arguments by raiseEvent when a write or a folder creation fails with the
        /// disk-full message or one of the error codes checked below; nothing about the failing
        /// file is passed to listeners.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;
        #endregion To handle Error Message when user has selected destination folder which has less space than required for exported files.

        #region Showing Short File Path to the user.
        /// <summary>
        /// Receives the original destination path and the short folder it was moved into, whenever
        /// GetShortFilePathIfExceedsLongPath relocates an over-long path while the raise flag is
        /// set.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        public event ExportFileNameChanged onExportFileNameChanged;
        #endregion Showing Short File Path to the user.

        /// <summary>
        /// The _m_ is diskfull info.
        /// </summary>
        private bool m_diskFullInfo;
        #region Showing Short File Path to the user.
        /// <summary>
        /// When true, the next GetShortFilePathIfExceedsLongPath call may raise
        /// onExportFileNameChanged; that method sets it back to true on exit, so clearing it just
        /// before a call silences only that one call.
        /// </summary>
        private bool m_isRaiseLongFilePath;
        #endregion Showing Short File Path to the user.

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarToHtml" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalendarToHtml()
        {
            this.m_diskFullInfo = true;

            #region Showing Short File Path to the user.
            this.m_isRaiseLongFilePath = true;
            #endregion Showing Short File Path to the user.

            // Configures log4net from the application's configuration file, and because it sits in
            // the constructor every new instance reapplies that logging setup.
            XmlConfigurator.Configure();
        }
        /// Handling Error Message when 
        /// user has selected destination folder which has less space than required
        /// for exported files.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void objMethods_eDriveFullInfo()
        {
            // Forwards the drive-full notification to this class's own subscribers; an exception
            // thrown by a subscriber is logged here instead of reaching the caller.
            try
            {
                if (eDriveFullInfo != null)
                {
                    eDriveFullInfo();
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Same forwarding as objMethods_eDriveFullInfo, and it is the one every disk-full branch
        /// in this class calls; a subscriber exception is logged with its message only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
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
                Message.ObjLogger.Error("CalendarToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Replaces every character the platform reports as invalid in a file name with '_', so on
        /// Windows "Q1: plan?" becomes "Q1_ plan_". A null name throws inside the try, the error is
        /// logged, and null comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string replacefilename = filename;
            try
            {
                Array arInvalid = Path.GetInvalidFileNameChars();
                foreach (char ch in arInvalid)
                {
                    replacefilename = replacefilename.Replace(ch, '_');
                }
                // The backslash separates these paths even where the system allows it in a name.
                replacefilename = replacefilename.Replace('\\', '_');
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return replacefilename;
        }

        #region Showing Short File Path to the user.

        #region Saving Calendar as a HTML File
        ///  
        ///  Saves the single selected calendar held by p_Params.objGenericMsgItem in a corresponding html file. 
        ///  
        ///  @return 
        ///  true :: If works fine.
        ///  false :: If any error exists.
        /// <summary>
        /// The save calendar.
        /// </summary>
        /// <param name="p_Params">
        /// The p_ params.
        /// </param>
        /// <returns>
        /// The save calendar.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SaveCalendar(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            // The result stays false unless the final copy to the destination succeeds, and even
            // then it takes the attachment result, so a failed attachment save makes the whole
            // export report false.
            bool f_isExportDone = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder objSb = null;
            byte[] bytes = null;

            FileStream fs = null;
            string strDestinationFile = null;

            Random r = new Random();
            string strHTMLFile = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar + r.Next() + ".html";
            try
            {
                strDestinationFile = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // The destination is the destination folder, trimmed of trailing backslashes, plus
                // a backslash, the cleaned name and ".html", e.g. "D:\Export\" and "Team sync"
                // give "D:\Export\Team sync.html".
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + strDestinationFile + ".html";
                // An item that is not an AppointmentItem makes this cast throw; the outer catch
                // logs it and the method returns false with nothing written.
                AppointmentItem objAI = (AppointmentItem)p_Params.objGenericMsgItem;
                objSb = new StringBuilder();
                // Each public property becomes a table row, except names containing "_ID", "RTF",
                // "ICSPath" or "Attachments" anywhere, and properties whose value is null.
                PropertyInfo[] properties = objAI.GetType().GetProperties();
                objSb.Append("<html><font face=\"Courier New,Arial\" size=4>");
                objSb.Append("<h1 align ='center'>" + WebUtility.HtmlEncode(objAI.Subject) + "</h1>");
                objSb.Append("<body><font face=\"Courier New,Arial\" size=4>");
                objSb.Append("<table border ='1' align ='center'>");
                foreach (PropertyInfo prop in properties)
                {
                    // A property getter that throws loses only its own row; the error is logged
                    // and the loop moves on to the next property.
                    try
                    {
                        string t_propName = prop.Name;

                        if (!t_propName.Contains("_ID") && !t_propName.Contains("RTF") && !t_propName.Contains("ICSPath") && !t_propName.Contains("Attachments"))
                        {
                            var t_propValue = objAI.GetType().GetProperty(t_propName).GetValue(objAI, null);
                            if (!string.IsNullOrEmpty(t_propName) && t_propValue != null)
                            {
                                // The value's ToString text is HTML-encoded inside AppendProperty,
                                // while the property name goes into the row unencoded.
                                AppendProperty(t_propName, ref objSb, t_propValue.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }

                }
                objSb.Append("</table></html>");
                // FileMode.Create truncates any file of that name; the stream is disposed and
                // nulled right after writing so the copy below can read the file and the finally
                // block skips it.
                fs = new FileStream(strHTMLFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                bytes = System.Text.Encoding.UTF8.GetBytes(objSb.ToString());
                fs.Write(bytes, 0, bytes.Length);
                fs.Dispose();
                fs = null;
                bytes = null;

                // Runs before the attachments are saved: an existing destination file makes
                // SavedFilePath take a "(n)" numbered name, and a path over 242 characters is
                // moved into the short folder.
                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                // The attachment folder name is built from DestinationFileNameWithoutExtension,
                // not from the adjusted SavedFilePath. When f_diskFullInfo is false neither loop
                // runs, so attachments report true but the method returns false.
                bool f_isAttachmentsSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);
                // Every branch of this loop ends in break, so its body runs at most once.
                while (f_diskFullInfo)
                {
                    try
                    {
                        // Overwrites any file already at SavedFilePath; the temp copy is left for
                        // the finally block to delete.
                        File.Copy(strHTMLFile, SavedFilePath, true);
                        f_isExportDone = f_isAttachmentsSaved;
                        break;
                    }
                    catch (Exception ex)
                    {
                        #region It logs the debug messages in text file with Rotation.
                        Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        #endregion It logs the debug messages in text file with Rotation.
                        // A failure counts as disk-full when its message contains that English
                        // text or the low 16 bits of its HRESULT equal 112. Only that case
                        // notifies listeners, and both cases return false.
                        if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            f_isExportDone = false;
                            break;
                        }
                        f_isExportDone = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                #region It logs the debug messages in text file with Rotation.
                Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                #endregion It logs the debug messages in text file with Rotation.
            }
            finally
            {//HTML output is written to the temp folder instead of the destination.
                if (fs != null)
                {
                    fs.Dispose();
                }
                // The temp file is removed whether or not the copy ran, so a call leaves nothing
                // of its own behind in TempStorageFolderPath.
                if (File.Exists(strHTMLFile))
                {
                    File.Delete(strHTMLFile);
                }

                objSb = null;
                r = null;
            }
            return f_isExportDone;
        }
        #endregion Saving Calendar as a HTML File


        /// <summary>
        /// Builds the same filtered property table as SaveCalendar, with plain cells and a closing
        /// body tag, and returns it instead of writing a file. The objSb argument is replaced by a
        /// fresh builder, so any text it held is not kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder HtmlProperties(CreateParams p_Params, StringBuilder objSb)
        {
            AppointmentItem objAI = (AppointmentItem)p_Params.objGenericMsgItem;
            objSb = new StringBuilder();
            PropertyInfo[] properties = objAI.GetType().GetProperties();
            objSb.Append("<html><font face=\"Courier New,Arial\" size=4>");
            objSb.Append("<h1 align ='center'>" + WebUtility.HtmlEncode(objAI.Subject) + "</h1>");
            objSb.Append("<body>");
            objSb.Append("<table border ='1' align ='center'>");
            foreach (PropertyInfo prop in properties)
            {
                try
                {

                    string t_propName = prop.Name;
                    if (!t_propName.Contains("_ID") && !t_propName.Contains("RTF") && !t_propName.Contains("ICSPath") && !t_propName.Contains("Attachments"))
                    {
                        var t_propValue = objAI.GetType().GetProperty(t_propName).GetValue(objAI, null);
                        if (!string.IsNullOrEmpty(t_propName) && t_propValue != null)
                        {
                            objSb.Append("<tr><td><b>" + t_propName + ":</b> </td>");
                            objSb.Append("<td>" + WebUtility.HtmlEncode(t_propValue.ToString()) + "</td>");
                            objSb.Append("</tr>");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: " + ex.Message);
                    Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                }
            }
            objSb.Append("</table></body></html>");
            return objSb;
        }

        /// Handle appending properties to string builder
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            // Emits one two-cell row with the bold name top-aligned on the left and the
            // HTML-encoded value on the right; a value like "A & B" is written as "A &amp; B".
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }
        ///  Save All Attachments To Destination Folder
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            // Returns true when there are no attachments or all of them were written, and false
            // after any failure inside the loop. With p_diskFullInfo false the loop never runs and
            // true comes back.
            bool bRet = true;
            string destFolder = null;
            FileStream fs = null;
            try
            {
                // As with the copy loop in SaveCalendar, every path ends in break, so the body
                // runs once at most.
                while (p_diskFullInfo)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            #region Showing Short File Path to the user.
                            // Cleared so the path check below raises no file-name-changed event
                            // for the attachment folder; that call sets the flag back to true.
                            this.m_isRaiseLongFilePath = false;
                            destFolder = p_Params.DestinationFolderPath.TrimEnd('\\');
                            // The folder sits beside the HTML file and takes its name, e.g.
                            // "D:\Export\Team sync" for an HTML file named "Team sync".
                            destFolder = destFolder + "\\" + RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref destFolder);
                            destFolder = RemoveInvalidCharsFromFilePath(destFolder);
                            #endregion Showing Short File Path to the user.
                            #region Create folder for attachments
                            try
                            {
                                #region Showing Short File Path to the user.
                                // A failed folder creation does not stop the method: low HRESULT
                                // word 39 or 112 notifies listeners, other errors are logged, and
                                // the attachment writes below then fail if the folder is still
                                // missing.
                                if (!Directory.Exists(destFolder))
                                {
                                    Directory.CreateDirectory(destFolder);
                                }
                                #endregion Showing Short File Path to the user.
                            }
                            catch (IOException IOex)
                            {
                                int HResult = Marshal.GetHRForException(IOex) & 0xFFFF;
                                if (HResult == 39 || HResult == 112)
                                {
                                    raiseEvent();
                                }
                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("CalendarToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);

                            }
                            #endregion Create folder for attachments

                            string strDestinationFile = null;
                            foreach (Attachment attachItem in p_Params.objGenericMsgItem.Attachments)
                            {
                                strDestinationFile = null;
                                #region Showing Short File Path to the user.
                                // Cleared again for each attachment, because each
                                // GetShortFilePathIfExceedsLongPath call resets the flag on exit.
                                this.m_isRaiseLongFilePath = false;
                                #endregion Showing Short File Path to the user.
                                // Each attachment name is cleaned of invalid file-name characters,
                                // then the full path is cleaned, shortened and numbered if taken.
                                // Two attachments named "a.txt" therefore become "a.txt" and
                                // "a(1).txt".
                                strDestinationFile = destFolder + "\\" + RemoveInvalidCharsFromFileName(attachItem.FileName);
                                #region Showing Short File Path to the user.
                                strDestinationFile = RemoveInvalidCharsFromFilePath(strDestinationFile);
                                GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strDestinationFile);
                                #endregion Showing Short File Path to the user.
                                // The using block disposes each stream. An attachment whose
                                // AsArray is null still leaves an empty file, because
                                // FileMode.Create makes the file before the check.
                                using (fs = new FileStream(strDestinationFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    if (attachItem.AsArray != null)
                                    {
                                        fs.Write(attachItem.AsArray, 0, attachItem.AsArray.Length);
                                    }
                                }
                            }
                        }
                        bRet = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("CalendarToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        #region Raising event to the dotnetsend.cpp modeal that disk is full.
                        // Same disk-full test as SaveCalendar. Any failure stops the remaining
                        // attachments and returns false; the test only decides whether listeners
                        // are told.
                        if (ex.Message.Contains("There is not enough space on the disk") || (Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            bRet = false;
                            break;
                        }
                        #endregion Raising event to the dotnetsend.cpp modeal that disk is full.
                        bRet = false;
                        break;
                    }


                }
            }
            catch (Exception ex)
            {
                bRet = false;
                Message.ObjLogger.Error("CalendarToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                #region HANDLING Zero byte Issue
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
                #endregion HANDLING Zero byte Issue
            }
            return bRet;
        }

        #region Appending Short File Path to the user.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Returns true only when the given path was longer than 242 characters and a short
            // path was built. In every case that reaches the end, DestinationFilePath is replaced
            // with the chosen path.
            bool bRet = false;
            string strDestinationFilePath = DestinationFilePath;
            string strDestinationFileName = null;
            string strExeptsion = null;
            try
            {
                if (!string.IsNullOrEmpty(strDestinationFilePath))
                {
                    // The returned path never names an existing file: the path is first
                    // renumbered, e.g. "a.html" becomes "a(1).html", and the short path is checked
                    // again below.
                    if (File.Exists(strDestinationFilePath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(strDestinationFilePath);
                        strDestinationFilePath = DestinationFilePath;
                    }
                    // The name is the text after the last backslash, and the extension runs from
                    // the path's last dot. With no dot the Substring throws, the empty catch
                    // leaves the name whole and the extension null, and nothing is appended later.
                    strDestinationFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        strDestinationFileName = strDestinationFileName.Substring(0, strDestinationFileName.LastIndexOf('.'));
                        strExeptsion = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception) { }
                    if (DestinationFilePath.Length > 242)// Original File Path RecordId + Extansion :: 242
                    {
                        bRet = true;
                    }
                    if (bRet)
                    {
                        // With no short folder given, the too-long file stays in its own folder
                        // and only its name is trimmed; no event is raised in this case.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            // Otherwise the file moves into Message.IssueFileFolderName under
                            // ShortFolderPath, created when missing. Listeners get the original
                            // path and this folder if the raise flag is set.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                try
                                {
                                    Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                }
                                catch (IOException IOex)
                                {
                                    int HResult = Marshal.GetHRForException(IOex) & 0xFFFF;
                                    if (HResult == 39 || HResult == 112)
                                    {
                                        raiseEvent();
                                    }
                                }
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo exportFileNameChangedInfo = new ExportFileInfo();
                                    exportFileNameChangedInfo.OriginalFileName = strDestinationFilePath;
                                    exportFileNameChangedInfo.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                    {
                                        onExportFileNameChanged(exportFileNameChangedInfo);
                                    }
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo exportFileNameChangedInfo = new ExportFileInfo();
                                    exportFileNameChangedInfo.OriginalFileName = strDestinationFilePath;
                                    exportFileNameChangedInfo.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                    {
                                        onExportFileNameChanged(exportFileNameChangedInfo);
                                    }
                                }
                            }
                        }
                        // With a folder of 200 characters and a name of 60, the path is 261
                        // characters. One character is cut per pass until the path is 242 or
                        // shorter (name cut to 41) or the name is one character long. The
                        // extension is added after trimming, so ".html" makes the final path 247
                        // characters.
                        strDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strDestinationFileName;
                        int iLength = strDestinationFileName.Length;
                        if (strDestinationFilePath.Length > 242)
                        {
                            while (strDestinationFilePath.Length > 242)
                            {
                                if (iLength == 1)
                                {
                                    break;
                                }
                                strDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strDestinationFileName.Substring(0, iLength - 1);
                                iLength--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = strDestinationFilePath + strExeptsion;
                        }
                        // The trimmed path gets the same "(n)" numbering if a file of that name
                        // already exists in the short folder.
                        string chkFilPath = strDestinationFilePath + strExeptsion;
                        if (File.Exists(chkFilPath))
                        {
                            chkFilPath = CreateNewFileIsFileExistAlready(chkFilPath);
                            strDestinationFilePath = chkFilPath;
                        }
                        else
                        {
                            strDestinationFilePath = strDestinationFilePath + strExeptsion;
                        }
                    }
                    else
                    {
                        strDestinationFilePath = DestinationFilePath;
                    }
                }
                DestinationFilePath = strDestinationFilePath;
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // Reset on every exit, including after a logged exception, so a caller who cleared the
            // flag silences only this one call.
            this.m_isRaiseLongFilePath = true;
            return bRet;
        }
        /// <summary>
        /// # CreateNewFileIsFileExistAlready creates the new file
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            // Tries "name(1).ext", "name(2).ext" and so on in the same folder until no file has
            // that path. For "C:\out\a.html" with a.html and a(1).html present, it gives
            // "C:\out\a(2).html", and a path that does not exist comes back unchanged. Errors are
            // swallowed and the last candidate is returned.
            string strDirectoryPath = string.Empty;
            string strFileName = string.Empty;
            string strExtension = string.Empty;
            int counter = 1;
            try
            {
                strFileName = System.IO.Path.GetFileNameWithoutExtension(p_strFilePath);
                strDirectoryPath = System.IO.Path.GetDirectoryName(p_strFilePath);
                strExtension = System.IO.Path.GetExtension(p_strFilePath);

                while (System.IO.File.Exists(p_strFilePath))
                {
                    p_strFilePath = strDirectoryPath + "\\" + strFileName + "(" + counter++ + ")" + strExtension;
                }
            }
            catch (Exception)
            {
            }
            return p_strFilePath;
        }

        #region Invalid destination path found if invalid char available in parent folder path
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string strParentFilePath = null;
            string strFilePath = null;
            try
            {
                // The part before the first backslash, such as the drive "C:", is kept as is so
                // its colon survives. Everything after it has invalid path characters and * " ? /
                // > < : replaced with '_', but backslashes stay, so "C:\a:b\c?.html" becomes
                // "C:\a_b\c_.html". A path with no backslash throws here, and the method returns
                // an empty string.
                strParentFilePath = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strFilePath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));


                Array arInvalid = Path.GetInvalidPathChars();
                foreach (char ch in arInvalid)
                {
                    strFilePath = strFilePath.Replace(ch, '_');
                }
                strFilePath = strFilePath.Replace("*", "_");
                strFilePath = strFilePath.Replace("\"", "_");
                strFilePath = strFilePath.Replace("?", "_");
                strFilePath = strFilePath.Replace("/", "_");
                strFilePath = strFilePath.Replace(">", "_");
                strFilePath = strFilePath.Replace("<", "_");
                strFilePath = strFilePath.Replace(":", "_");
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return strParentFilePath + strFilePath;
        }
        #endregion Invalid destination path found if invalid char available in parent folder path
        #endregion Appending Short File Path to the user.
        #endregion Showing Short File Path to the user.
    }

}
