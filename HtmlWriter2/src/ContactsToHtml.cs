/*
 * Renders a contact item as an HTML table and saves it with its attachments. The constructor loads
 * an encrypted XML property map; SaveContact reads the contact's public properties by reflection
 * and writes rows only for names the map marks visible. The page goes to a random temp file, the
 * target path is renumbered if taken and moved to an issues folder past 242 characters, then the
 * temp file is copied there and deleted. Disk-full errors raise eDriveFullInfo; path moves raise
 * onExportFileNameChanged except for attachment paths, where m_isRaiseLongFilePath is cleared
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.MessagingHelper;


namespace HtmlWriter2
{
    class ContactsToHtml
    {
        #region "Delegates"
        /// <summary>
        /// Signature for the disk-full notification; it carries no details of which write failed or
        /// which item was being saved.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Signature for the notice sent when a path over 242 characters is redirected into the
        /// issues folder.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);

        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Raised from GetShortFilePathIfExceedsLongPath only while m_isRaiseLongFilePath is true
        /// and a short folder path was supplied.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        #endregion
        #region "Global Variables"
        private bool m_diskFullInfo = true;
        /// <summary>
        /// Gate for onExportFileNameChanged: attachment saving sets it false before each path
        /// check, and GetShortFilePathIfExceedsLongPath sets it back to true on return, so only the
        /// contact page's own path move is reported.
        /// </summary>
        private bool m_isRaiseLongFilePath = true;
        /// <summary>
        /// Property name to display settings, filled once by the constructor; SaveContact uses it
        /// both as the list of properties to show and as their row labels.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_ContactsProperties = new Dictionary<string, PropertyDetails>();

        #endregion

        #region "Constructor"
        public ContactsToHtml()
        {
            // Reads log4net settings from the application configuration before any of the logging
            // below.
            log4net.Config.XmlConfigurator.Configure();
            // If the XML file is missing or unreadable the map stays empty, and SaveContact then
            // writes a page with a heading but no rows.
            m_ContactsProperties = GetPropertyDetailsFromXMLFile(this.getApplicationPath() + @"\XML\ContactProperties.xml");
        }
        #endregion

        #region "Common Methods For Contacts (No need to modify for HTML format)"

        /// <summary>
        /// Decrypts the file with FileProtection, parses it, and turns each Property element that
        /// has Name, DisplayName and ShowInPDF attributes into an entry keyed by Name. A missing
        /// file, empty decrypted text or a parse error gives an empty or partial map rather than an
        /// exception.
        /// </summary>
        internal Dictionary<string, PropertyDetails> GetPropertyDetailsFromXMLFile(string XmlFilePath)
        {
            XmlDocument objXmlDoc = null;
            Dictionary<string, PropertyDetails> objProperties = new Dictionary<string, PropertyDetails>();
            Boolean flagShow = true;
            try
            {
                string XMLfilepath = XmlFilePath;
                if (File.Exists(XMLfilepath))
                {
                    FileProtection objFileProtection = new FileProtection();
                    //decrypting the xml file
                    string readText = objFileProtection.DecryptXMLFile(XmlFilePath);
                    if (!string.IsNullOrEmpty(readText))
                    {
                        objXmlDoc = new XmlDocument();
                        objXmlDoc.LoadXml(readText);
                        // GetElementsByTagName finds Property elements at any depth, not only
                        // directly under the root.
                        XmlNodeList objCollection = objXmlDoc.GetElementsByTagName("Property");
                        if (objCollection != null && objCollection.Count > 0)
                        {
                            foreach (XmlNode objNode in objCollection)
                            {
                                try
                                {
                                    if (objNode.Attributes["Name"] != null && objNode.Attributes["DisplayName"] != null && objNode.Attributes["ShowInPDF"] != null)
                                    {
                                        PropertyDetails objproperty = new PropertyDetails();
                                        objproperty.Name = objNode.Attributes["Name"].Value;
                                        objproperty.DisplayName = objNode.Attributes["DisplayName"].Value;

                                        // TryParse sets flagShow to false when the text is not
                                        // true or false in any letter case, so an unreadable value
                                        // hides the property; ShowInPDF is what fills ShowInMSG.
                                        Boolean.TryParse(objNode.Attributes["ShowInPDF"].Value, out flagShow);
                                        objproperty.ShowInMSG = flagShow;
                                        // For a repeated Name the first element's settings are
                                        // kept and later ones are dropped without a log entry.
                                        if (!objProperties.ContainsKey(objNode.Attributes["Name"].Value))
                                        {
                                            objProperties.Add(objNode.Attributes["Name"].Value, objproperty);
                                        }
                                        objproperty = null;
                                    }

                                }
                                catch (Exception)
                                {
                                    // A failure on one element is logged without the exception,
                                    // and the loop moves on to the next element.
                                    Message.ObjLogger.Error("ContactsToHtml->GetPropertyDetailsFromXMLFile :: while reading property from xml file");
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->GetPropertyDetailsFromXMLFile :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return objProperties;
        }

        /// <summary>
        /// Returns the folder holding the running assembly; if that lookup throws, the placeholder
        /// text is returned instead, and the constructor then builds a relative XML path starting
        /// with it.
        /// </summary>
        internal string getApplicationPath()
        {
            string applicationpath = "getApplicationPath";
            try
            {
                applicationpath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->getApplicationPath :: " + ex.Message);
                Message.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return applicationpath;
        }
        /// <summary>
        /// Raises eDriveFullInfo when a handler is attached; an exception from a handler is logged
        /// and not passed on.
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
                Message.ObjLogger.Error("ContactsToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same behaviour as objMethods_eDriveFullInfo; this is the one the save methods call when
        /// a write fails for lack of space.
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
                Message.ObjLogger.Error("ContactsToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces each character the platform forbids in file names with an underscore, one
        /// character at a time, so a/b:c becomes a_b_c on Windows. A null name makes Replace throw,
        /// which is logged, and null is returned.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameInLoop = filename;
            try
            {
                foreach (char badChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    sanitisedNameInLoop = sanitisedNameInLoop.Replace(badChar, '_');
                }
                // The backslash separates these paths even where the system allows it in a name.
                sanitisedNameInLoop = sanitisedNameInLoop.Replace('\\', '_');
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return sanitisedNameInLoop;
        }
        #endregion

        #region "Methods to save Contact to main folder"

        /// <summary>
        /// Builds the HTML page, writes it to a temp file, settles the final path, saves the
        /// attachments, then copies the page over. Returns true only when the copy succeeds and
        /// SaveAllAttachmentsToDestFolder reported success; when f_diskFullInfo is false neither
        /// loop runs, nothing reaches the destination and false is returned. SavedFilePath ends as
        /// the chosen path, and FileNameChanged stays false on every path.
        /// </summary>
        internal bool SaveContact(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, Boolean f_diskFullInfo)
        {
            bool retval = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder htmlContact = null;
            byte[] contents = null;
            FileStream fs = null;
            bool isLongFilePath = false;
            string DestinationFileNameWithoutExtension = null;

            Random rnd = new Random();
            // The temp name is a random non-negative integer plus .html; the finally block deletes
            // the file whether or not the copy worked.
            string Tempfile = p_Params.TempStorageFolderPath + System.IO.Path.DirectorySeparatorChar + rnd.Next() + ".html";

            try
            {
                DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // The folder is joined with a backslash after trimming any trailing one, so
                // D:\Out\ and D:\Out both give D:\Out\Name.html.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + DestinationFileNameWithoutExtension + ".html";

                // The cast throws if the item is not a ContactItem; the outer catch logs it and
                // the method returns false.
                ContactItem objContactItem = (ContactItem)p_Params.objGenericMsgItem;

                htmlContact = new StringBuilder();
                System.Reflection.PropertyInfo[] objProperties = objContactItem.GetType().GetProperties();
                htmlContact.Append("<html><font face=\"Courier New,Arial\" size=4>");
                // The subject heading is HTML-encoded, as every cell value is in AppendProperty.
                htmlContact.Append("<h1 align ='center'>" + WebUtility.HtmlEncode(objContactItem.Subject) + "</h1>");
                htmlContact.Append("<body><font face=\"Courier New,Arial\" size=4>");
                htmlContact.Append("<table border ='1' align ='center'>");
                // Rows follow the order in which reflection returns the properties.
                foreach (System.Reflection.PropertyInfo objProperty in objProperties)
                {
                    try
                    {
                        string propName = objProperty.Name;
                        // Names containing _ID, RTF, ICSPath or Attachments are skipped before
                        // their values are read, whatever the XML map says about them.
                        if (!(propName.Contains("_ID") || propName.Contains("RTF") || propName.Contains("ICSPath") || propName.Contains("Attachments")))
                        {
                            Object value = objContactItem.GetType().GetProperty(propName).GetValue(objContactItem, null);

                            // A row needs a non-null value and a map entry with ShowInMSG set, so
                            // properties missing from the map never appear.
                            if (!string.IsNullOrEmpty(propName) && value != null && this.m_ContactsProperties.ContainsKey(propName) && this.m_ContactsProperties[propName].ShowInMSG)
                            {
                                // GetDateTimeValue turns DateTime.MinValue into null, which the
                                // next check skips, so an unset date leaves no row.
                                if (value.GetType().Name.Equals("DateTime")) 
                                {
                                    value = GetDateTimeValue((DateTime)value);
                                }
                                if (value != null)
                                {
                                    AppendProperty(this.m_ContactsProperties[propName].DisplayName, ref htmlContact, value.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A property whose getter throws is logged and left out; the remaining
                        // rows are still written.
                        Message.ObjLogger.Error("ContactsToHtml->SaveContact :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }
                htmlContact.Append("</table></html>");

                try
                {
                    // Each character becomes a byte of the same code, so a page whose characters
                    // are all at most 255 is written one byte per character with no byte order
                    // mark.
                    char[] chararray = htmlContact.ToString().ToCharArray();
                    byte[] bytes = new byte[chararray.Length];
                    for (int i = 0; i < chararray.Length; i++)
                    {
                        byte val = System.Convert.ToByte(chararray[i]);
                        bytes[i] = val;
                    }
                    contents = bytes;
                }
                catch (Exception) 
                {
                    // A character above code 255 does not fit in one byte: the page is written as
                    // UTF-8 instead, with the byte order mark that names that encoding.
                    contents = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(htmlContact.ToString())).ToArray();
                }

                // FileShare.ReadWrite lets other handles open the temp file while it is being
                // written.
                fs = new System.IO.FileStream(Tempfile, System.IO.FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                fs.Write(contents, 0, contents.Length);
                fs.Dispose();
                fs = null;
                contents = null;

                // Added To Check For Path Length. If Length Is Greater Than 242, it is placed in short folder path inside issues folder ########   
                isLongFilePath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                // Attachments go to a folder named after the sanitized file name without
                // extension, next to the page; their result decides the return value even though
                // the page copy comes after them.
                bool isAttachmentsSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);
                // Every replacement is one character for one, so the length settled above is
                // unchanged, and the drive part before the first backslash keeps its colon.
                SavedFilePath = this.RemoveInvalidCharsFromFilePath(SavedFilePath);

                // The loop runs at most once, since every branch breaks, and it is skipped
                // entirely when f_diskFullInfo is false.
                while (f_diskFullInfo == true)
                {
                    try
                    {
                        // Overwrite is allowed, though the path was already renumbered above if a
                        // file existed there.
                        System.IO.File.Copy(Tempfile, SavedFilePath, true);
                        retval = isAttachmentsSaved;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("ContactsToHtml->SaveContact :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // Disk-full is recognised by the message text or by the low 16 bits of the
                        // HRESULT being 112, the Win32 disk-full code; that raises eDriveFullInfo,
                        // while any other failure just returns false.
                        if (ex.Message.Contains("There is not enough space on the disk") || (System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            retval = false;
                            break;
                        }
                        else
                        {
                            retval = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->SaveContact :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Disposing here covers an exception between opening and writing the temp file;
                // the temp file itself is removed in every case.
                if (fs != null)
                {
                    fs.Dispose();
                }
                if (System.IO.File.Exists(Tempfile))
                {
                    System.IO.File.Delete(Tempfile);
                }
                htmlContact = null;
                rnd = null;
            }

            return retval;
        }
        /// <summary>
        /// Returns null for DateTime.MinValue, treated as an unset date, and otherwise the value
        /// formatted with the current culture by Convert.ToString.
        /// </summary>
        private object GetDateTimeValue(DateTime objDateTime)
        {
            String objString = null;
            try
            {
                if (objDateTime == DateTime.MinValue)
                {
                    objString = null;
                }
                else
                {
                    objString = Convert.ToString(objDateTime);
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->GetDateTimeValue :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return objString;
        }
        /// <summary>
        /// Adds one two-cell table row with the label in bold and the value HTML-encoded, so a
        /// value like &lt;x&gt; shows as text. The label is written as given, and the builder is
        /// only appended to despite being passed by ref.
        /// </summary>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        #endregion

        #region "Method to Get Short Path If Exceeds Maximum Size"

        /// <summary>
        /// Renumbers DestinationFilePath if a file already exists there, and when the result is
        /// longer than 242 characters moves it into the IssueFileFolderName folder under
        /// ShortFolderPath, trimming the name until the path fits. Returns whether the path was too
        /// long; on success DestinationFilePath holds the chosen path.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Added To Check For Path Length. If Length Is Greater Than 242, it is placed in short folder path inside issues folder.
            // It Also Appends An Index If The File Already Exists ##########
            bool isLongPath = false;
            string filepath = DestinationFilePath;
            string filename = null;
            string FileExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(filepath))
                {
                    if (File.Exists(filepath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(filepath);
                        filepath = DestinationFilePath;
                    }
                    // For D:\Out\Name.html this gives filename Name and FileExtension .html; with
                    // no dot in the name Substring throws, and the empty catch leaves filename
                    // whole and the extension null, which later concatenates as nothing.
                    filename = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        filename = filename.Substring(0, filename.LastIndexOf('.'));
                        FileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception) { }
                    // The length check uses the path after renumbering, so a (1) suffix can push
                    // it over 242.
                    if (DestinationFilePath.Length > 242)
                    {
                        isLongPath = true;
                    }
                    if (isLongPath == true)
                    {
                        // Without a short folder the file stays in its own folder and only its
                        // name is trimmed; no event is raised in that case.
                        if (string.IsNullOrEmpty(ShortFolderPath))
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
                                catch (IOException exio)
                                {
                                    // The low 16 bits of the HRESULT hold the Win32 code; 39 and
                                    // 112 raise eDriveFullInfo, other IO errors are ignored, and
                                    // the path is still redirected into the issues folder.
                                    int hrForE = System.Runtime.InteropServices.Marshal.GetHRForException(exio) & 0xFFFF;
                                    if (hrForE == 39 || hrForE == 112)  //// out of disk space
                                    {
                                        raiseEvent();
                                    }
                                }
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    // ChangedFileName carries the issues folder, not the final
                                    // file path, and OriginalFileName the path after any
                                    // renumbering.
                                    ExportFileInfo exportFileInfo = new ExportFileInfo();
                                    exportFileInfo.OriginalFileName = filepath;
                                    exportFileInfo.ChangedFileName = ShortFolderPath;
                                    if (this.onExportFileNameChanged != null)
                                    {
                                        this.onExportFileNameChanged(exportFileInfo);
                                    }
                                }
                            }
                            else
                            {
                                // Same redirect and notice when the issues folder already exists.
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo exportFileInfo = new ExportFileInfo();
                                    exportFileInfo.OriginalFileName = filepath;
                                    exportFileInfo.ChangedFileName = ShortFolderPath;
                                    if (this.onExportFileNameChanged != null)
                                    {
                                        this.onExportFileNameChanged(exportFileInfo);
                                    }
                                }
                            }
                        }

                        // The extension is left off while trimming so it is never cut; it is added
                        // back below.
                        filepath = ShortFolderPath.TrimEnd('\\') + "\\" + filename;
                        int LoopIndex = filename.Length;
                        if (filepath.Length > 242)
                        {
                            // Worked example: with a 240-character folder part including the
                            // backslash and a 10-character name, the loop tries 9, 8 and so on
                            // down to 2 characters, where the path is exactly 242. It stops once
                            // the name is down to one character, even if the path is still too
                            // long.
                            while (filepath.Length > 242)
                            {
                                if (LoopIndex == 1)
                                {
                                    break;
                                }
                                filepath = ShortFolderPath.TrimEnd('\\') + "\\" + filename.Substring(0, LoopIndex - 1);
                                LoopIndex--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = filepath + FileExtension;
                        }
                        string Tempfile = filepath + FileExtension;
                        // The shortened name may collide with an existing file, so it is
                        // renumbered again with CreateNewFileIsFileExistAlready.
                        if (File.Exists(Tempfile))
                        {
                            Tempfile = CreateNewFileIsFileExistAlready(Tempfile);
                            filepath = Tempfile;
                        }
                        else
                        {
                            filepath = filepath + FileExtension;
                        }
                    }
                    else
                    {
                        filepath = DestinationFilePath;
                    }
                }
                DestinationFilePath = filepath;
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);

            }
            // The gate is reset on every exit, so a caller that clears m_isRaiseLongFilePath
            // silences only this one call.
            m_isRaiseLongFilePath = true;
            return isLongPath;
        }
        
        /// <summary>
        /// Adds (1), (2) and so on before the extension until the path is free: if D:\Out\Name.html
        /// and Name(1).html exist it returns D:\Out\Name(2).html. A free path is returned
        /// unchanged, and an exception returns the last path tried.
        /// </summary>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string strExportFileName = string.Empty;
            string strDestinationFolderName = string.Empty;
            int intAppendNumer = 1;

            //Renaming Exported Item if item file exists...
            try
            {
                strExportFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                strDestinationFolderName = Path.GetDirectoryName(p_strFilePath);
                string Extension = Path.GetExtension(p_strFilePath);

                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = strDestinationFolderName + "\\" + strExportFileName + "(" + intAppendNumer++ + ")" + Extension;
                }
            }
            catch (Exception)
            {
            }
            return p_strFilePath;
        }
        /// <summary>
        /// Writes each attachment into a folder named after the destination file name without
        /// extension, creating the folder if needed. Returns true when there are no attachments or
        /// all are written; the first failure stops the rest and returns false, and when
        /// p_diskFullInfo is false nothing is written and true is returned.
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, Boolean p_diskFullInfo)
        {
            bool retval = true;
            string attDestPath = null;
            FileStream fs = null;
            try
            {
                while (p_diskFullInfo == true)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            // Cleared so the folder path check raises no onExportFileNameChanged;
                            // that call sets it back, hence it is cleared again for each
                            // attachment below.
                            m_isRaiseLongFilePath = false;
                            attDestPath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            attDestPath = attDestPath + "\\" + RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            // File.Exists is false for a folder, so an existing attachment folder
                            // is reused rather than renumbered.
                            GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attDestPath);
                            attDestPath = this.RemoveInvalidCharsFromFilePath(attDestPath);

                            try
                            {
                                if (!System.IO.Directory.Exists(attDestPath))
                                {
                                    try
                                    {
                                        System.IO.Directory.CreateDirectory(attDestPath);
                                    }
                                    catch (IOException exio)
                                    {
                                        // Only the disk-full codes raise eDriveFullInfo; other
                                        // creation errors are dropped, and the attachment writes
                                        // then fail into the catch below, returning false.
                                        int hrForE = System.Runtime.InteropServices.Marshal.GetHRForException(exio) & 0xFFFF;
                                        if (hrForE == 39 || hrForE == 112)  //// out of disk space
                                        {
                                            raiseEvent();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("ContactsToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }
                            string attfullpath = null;
                            foreach (TORTEZA.SysMessagingItems.Attachment attch in p_Params.objGenericMsgItem.Attachments)
                            {
                                m_isRaiseLongFilePath = false;
                                attfullpath = null;
                                // The name is sanitized, then the whole path is sanitized and
                                // checked, so a name already taken is renumbered: two attachments
                                // both named a.txt are saved as a.txt and a(1).txt.
                                attfullpath = attDestPath + "\\" + RemoveInvalidCharsFromFileName(attch.FileName);
                                attfullpath = this.RemoveInvalidCharsFromFilePath(attfullpath);
                                this.GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attfullpath);
                                using (fs = new FileStream(attfullpath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    // An attachment with no data still leaves an empty file.
                                    if (attch.AsArray != null)
                                    {
                                        fs.Write(attch.AsArray, 0, attch.AsArray.Length);
                                    }
                                }
                            }
                        }
                        retval = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("ContactsToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        // Disk-full is detected the same way as in SaveContact.
                        if (ex.Message.Contains("There is not enough space on the disk") || (System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 0xFFFF) == 112)
                        {
                            raiseEvent();
                            retval = false;
                            break;
                        }
                        else
                        {
                            retval = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retval = false;
                Message.ObjLogger.Error("ContactsToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                // The using block has already disposed the last stream; disposing a FileStream
                // again does nothing further.
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
            }
            return retval;
        }

        #endregion

        #region "Method To Remove Invalid Characters From File Path"
        /// <summary>
        /// Keeps everything before the first backslash, such as the drive C:, and replaces invalid
        /// path characters plus * ? / &gt; &lt; : and the double quote in the rest with
        /// underscores, so C:\a:b\c?.html becomes C:\a_b\c_.html. A path with no backslash throws
        /// on the first Substring; the error is logged and, with both parts still null, an empty
        /// string is returned.
        /// </summary>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string rootfolder = null;
            string path = null;
            try
            {
                rootfolder = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                path = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));
                foreach (char badChar in System.IO.Path.GetInvalidPathChars())
                {
                    path = path.Replace(badChar, '_');
                }
                path = path.Replace("*", "_");
                path = path.Replace("\"", "_");
                path = path.Replace("?", "_");
                path = path.Replace("/", "_");
                path = path.Replace(">", "_");
                path = path.Replace("<", "_");
                path = path.Replace(":", "_");

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return rootfolder + path;
        }
        #endregion
    }
}
