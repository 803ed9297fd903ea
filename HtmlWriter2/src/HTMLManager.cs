/*
 * Saves mail, appointment, contact, journal, note and task items to files under a destination
 * folder, using one converter object per item type, and recreates source folder paths there. The
 * constructor builds the six converters and routes their drive-full and file-renamed events to the
 * base class's raise methods. AddFolder walks a folder path one segment at a time through the mail
 * converter's CreateFolder. AddItem passes each item to Add, which picks a converter by the item's
 * runtime type name, saves the item and fills an ItemInfo that AddItem reports as a success or
 * failure event. Exceptions are logged, not rethrown.
 */
using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace HtmlWriter2
{
    /// <summary>
    /// Writes messaging items as HTML files below the destination folder.
    /// </summary>
    internal class HtmlManager : HtmlWriter2
    {
        #region Variable Declaration

        /// <summary>
        /// Prefix for the log messages written by this class; both constructors set it.
        /// </summary>
        string CLASS_NAME;

        /// <summary>
        /// Used only by the default branch of Add; all other logging in this class goes through
        /// Message.ObjLogger.
        /// </summary>
        internal static log4net.ILog ObjLogger = log4net.LogManager.GetLogger("");

        /// <summary>
        /// One converter per item type, created in the path constructor. AddFolder also uses
        /// objMailToHtml to clean names and create folders, so it must exist even when no mail is
        /// exported.
        /// </summary>
        MailToHtml objMailToHtml;
        CalendarToHtml ObjCalendarToHtml;
        ContactsToHtml objConToHtml;
        TaskToHtml objTaskToHtml;
        JournalToHtml objJourToHtml;
        StickyNoteToHtml objNoteToHtml;

        /// <summary>
        /// Root under which AddFolder recreates source folder paths; Add takes its target folder
        /// from CreateParams instead.
        /// </summary>
        string m_DestinationFolderPath;
        /// <summary>
        /// Created once per instance and returned by GetWriterID, so each writer built by the path
        /// constructor has its own ID.
        /// </summary>
        Guid m_Guid;

        #endregion Variable Declaration

        #region Constructor

        /// <summary>
        /// Only the class name is set here. The destination path, converters and writer ID stay
        /// unassigned, so AddFolder and AddItem on an instance built this way fail with a logged
        /// error.
        /// </summary>
        public HtmlManager()
            : base()
        {
            CLASS_NAME = "HtmlManager";
        }
        public HtmlManager(string p_DestPath)
        {
            CLASS_NAME = "HtmlManager";
            try
            {
                this.m_DestinationFolderPath = p_DestPath;

                // Reads log4net settings from the application's configuration file, and does so
                // again on every construction through this constructor.
                log4net.Config.XmlConfigurator.Configure();
                // Each converter's drive-full and file-renamed events are subscribed right after
                // it is created; the handlers at the end of the class forward them to this
                // writer's own events.
                objMailToHtml = new MailToHtml();
                objMailToHtml.onExportFileNameChanged += new MailToHtml.ExportFileNameChanged(objMailToHtml_onExportFileNameChanged);
                objMailToHtml.eDriveFullInfo += new MailToHtml.ExportDriveFullInfo(objMailToHtml_eDriveFullInfo);

                ObjCalendarToHtml = new CalendarToHtml();
                ObjCalendarToHtml.eDriveFullInfo += new CalendarToHtml.ExportDriveFullInfo(ObjCalendarToHtml_eDriveFullInfo);
                ObjCalendarToHtml.onExportFileNameChanged += new CalendarToHtml.ExportFileNameChanged(ObjCalendarToHtml_onExportFileNameChanged);

                objConToHtml = new ContactsToHtml();
                objConToHtml.eDriveFullInfo += new ContactsToHtml.ExportDriveFullInfo(objConToHtml_eDriveFullInfo);
                objConToHtml.onExportFileNameChanged += new ContactsToHtml.ExportFileNameChanged(objConToHtml_onExportFileNameChanged);

                objJourToHtml = new JournalToHtml();
                objJourToHtml.eDriveFullInfo += new JournalToHtml.ExportDriveFullInfo(objJourToHtml_eDriveFullInfo);
                objJourToHtml.onExportFileNameChanged += new JournalToHtml.ExportFileNameChanged(objJourToHtml_onExportFileNameChanged);

                objNoteToHtml = new StickyNoteToHtml();
                objNoteToHtml.eDriveFullInfo += new StickyNoteToHtml.ExportDriveFullInfo(objNoteToHtml_eDriveFullInfo);
                objNoteToHtml.onExportFileNameChanged += new StickyNoteToHtml.ExportFileNameChanged(objNoteToHtml_onExportFileNameChanged);

                objTaskToHtml = new TaskToHtml();
                objTaskToHtml.eDriveFullInfo += new TaskToHtml.ExportDriveFullInfo(objTaskToHtml_eDriveFullInfo);
                objTaskToHtml.onExportFileNameChanged += new TaskToHtml.ExportFileNameChanged(objTaskToHtml_onExportFileNameChanged);

                this.m_Guid = Guid.NewGuid();
            }
            catch (Exception ex)
            {
                // If any step above throws, the converters after it stay null and the writer ID
                // stays unassigned. The error is only logged, so the caller still receives this
                // object.
                Message.ObjLogger.Error(CLASS_NAME + "->HTMLManager :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.Message);
            }
        }
        #endregion

        #region Overridden Functions

        /// <summary>
        /// Recreates the folder's path below m_DestinationFolderPath and returns the created flag
        /// from the last CreateFolder call. A null folder, an empty path or a null destination is
        /// logged and yields false.
        /// </summary>
        public override bool AddFolder(Folder p_objFolder)
        {
            string FUNC_NAME = "AddFolder";
            bool folderCreated = false;
            string[] tmpFolPath = null;
            string folderPath = null;
            try
            {
                if (p_objFolder != null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                        {
                            // Leading and trailing backslashes are dropped before splitting, so
                            // "\Inbox\Archive\" becomes the segments Inbox and Archive. With
                            // destination "D:\Export\", the loop first creates Inbox under
                            // D:\Export, then creates Archive under the path that CreateFolder
                            // returned.
                            folderPath = p_objFolder.m_folderPath.Trim('\\');
                            tmpFolPath = folderPath.Split('\\');
                            string strDestPath = m_DestinationFolderPath.TrimEnd('\\');
                            string[] lstrDestPath = strDestPath.Split('\\');
                            // A destination with no backslash once trimmed, such as "D:" or "D:\",
                            // gets a separator appended. Without it, the path would be relative to
                            // the drive's current directory instead of its root.
                            if (lstrDestPath.Length == 1)
                            {
                                strDestPath = strDestPath + System.IO.Path.DirectorySeparatorChar;
                            }
                            // Folders are created one level at a time, and each call returns the
                            // new parent path for the next segment. If one segment fails, the
                            // deeper segments are not created and the result is false.
                            for (int dtPathCnt = 0; dtPathCnt < tmpFolPath.Length; dtPathCnt++)
                            {
                                try
                                {
                                    // Each segment is stripped of characters not allowed in file
                                    // names, so the folder created on disk can differ from the
                                    // source name.
                                    string strFolName = objMailToHtml.RemoveInvalidCharsFromFileName(tmpFolPath[dtPathCnt]);
                                    // folderCreated is overwritten on every pass, so the returned
                                    // value reflects only the last segment.
                                    strDestPath = objMailToHtml.CreateFolder(strDestPath, strFolName, out folderCreated);
                                }
                                catch (Exception Ex)
                                {
                                    Message.ObjLogger.Error(CLASS_NAME + "->" + FUNC_NAME + " :: " + Message.ErrMsg_FolderCreation_Failed + " " + Ex.Message);
                                    folderCreated = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Message.ObjLogger.Error(CLASS_NAME + "->" + FUNC_NAME + " :: " + Message.ErrMsg_FolderPath_Is_Null);
                        }
                    }
                    catch (Exception innerEx)
                    {
                        Message.ObjLogger.Error(CLASS_NAME + "->" + FUNC_NAME + " :: " + innerEx.Message);
                    }
                }
                else
                {
                    Message.ObjLogger.Error(CLASS_NAME + "->" + FUNC_NAME + " :: " + Message.ErrMsg_FoderObject_Is_Null);
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->" + FUNC_NAME + " :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                p_objFolder = null;
                tmpFolPath = null;
                folderPath = null;
            }
            return folderCreated;
        }

        /// <summary>
        /// Bulk export is not offered by this writer; callers must send items one at a time through
        /// AddItem.
        /// </summary>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Exports one item and reports it: the ItemInfo filled by Add goes to OnExportSuccess, or
        /// to OnExportFailure with ErrorMsg set. The folder argument is not used; the target comes
        /// from CreateParams. If Add throws, the exception is logged, no event is raised, and the
        /// value Success had at that point is returned.
        /// </summary>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool created = false;
            ItemInfo objItemInfo = new ItemInfo();
            bool Success = false;
            try
            {
                // Success is passed as the first ref parameter, so it receives the save result.
                Add(p_objParams, ref Success, ref created, ref objItemInfo);

                if (Success)
                {
                    RaiseOnExportSuccess(objItemInfo);
                }
                else
                {
                    // Every failed save reports this same fixed text, whatever went wrong in the
                    // converter.
                    objItemInfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(objItemInfo);
                }
            }
            catch (Exception Ex)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->AddItem :: " + Ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + Ex.Message);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
                objItemInfo = null;
            }
            return Success;
        }

        /// <summary>
        /// Saves one item with the converter that matches its runtime type, then fills f_InfoObj
        /// with subject, type, saved path, reader ID and rename details. The match uses the full
        /// type name in lower case, so only these exact TORTEZA.SysMessagingItems types are
        /// handled; any other type, subclasses included, falls to default.
        /// </summary>
        private void Add(CreateParams p_Params, ref bool itemCreated, ref bool created, ref ItemInfo f_InfoObj)
        {
            TORTEZA.SysMessagingItems.Mail objMail = null;
            AppointmentItem objCalender = null;
            ContactItem objContact = null;
            TaskItem objTask = null;
            JournalItem objJournal = null;
            NoteItem objNote = null;
            string mailPath = null;
            string tmpOriginalSavedPath = null;
            bool fileNameChanged;
            // The disk-full setting is read once here and passed to both save attempts. The retry
            // condition below reads DiskFullContinue again, so it sees any change made while the
            // first save ran.
            bool gbisDiskfull = DiskFullContinue;
            switch (p_Params.objGenericMsgItem.GetType().ToString().ToLower())
            {
                case "torteza.sysmessagingitems.mail":

                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                    {
                        // Records the path the item would have without a rename. For example,
                        // folder "C:\Out\" and name "Report" give "C:\Out\Report" followed by
                        // Message.FileExtension. It stays null when either part is empty, and it
                        // is stored in OriginalFilePath beside FileNameChanged.
                        tmpOriginalSavedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                    }
                    // A failed save is attempted once more, with the same arguments, only when
                    // DiskFullContinue is set; mailPath and fileNameChanged then come from the
                    // second attempt.
                    itemCreated = objMailToHtml.SaveMail(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    if (!itemCreated && DiskFullContinue)
                    {
                        itemCreated = objMailToHtml.SaveMail(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    }

                    // Only a failure clears created; it is never set to true here. As called from
                    // AddItem, this parameter is the caller's created, and the first parameter is
                    // the caller's Success.
                    if (!itemCreated)
                        created = false;

                    // The item fields are filled whether or not the save succeeded, so a failure
                    // report still carries the subject and reader ID. Only the mail case sets
                    // EmlPath.
                    objMail = (TORTEZA.SysMessagingItems.Mail)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objMail.Subject;
                    f_InfoObj.Type = ItemType.Mail;
                    f_InfoObj.EmlPath = objMail.m_strEMLFilePath;
                    f_InfoObj.SavedFilePath = mailPath;
                    f_InfoObj.ReaderID = objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = fileNameChanged;
                    f_InfoObj.OriginalFilePath = tmpOriginalSavedPath;
                    break;

                // The remaining cases follow the mail case step for step. They differ only in the
                // converter, the cast type, the ItemType value and the ID member used to read the
                // reader ID.
                case "torteza.sysmessagingitems.appointmentitem":

                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                    {
                        tmpOriginalSavedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                    }
                    itemCreated = ObjCalendarToHtml.SaveCalendar(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    if (!itemCreated && DiskFullContinue)
                    {
                        itemCreated = ObjCalendarToHtml.SaveCalendar(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    }

                    if (!itemCreated)
                        created = false;

                    objCalender = (TORTEZA.SysMessagingItems.AppointmentItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objCalender.Subject;
                    f_InfoObj.Type = ItemType.Calendar;
                    f_InfoObj.SavedFilePath = mailPath;
                    f_InfoObj.ReaderID = objCalender.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = fileNameChanged;
                    f_InfoObj.OriginalFilePath = tmpOriginalSavedPath;
                    break;

                case "torteza.sysmessagingitems.contactitem":

                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                    {
                        tmpOriginalSavedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                    }

                    itemCreated = objConToHtml.SaveContact(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    if (!itemCreated && DiskFullContinue)
                    {
                        itemCreated = objConToHtml.SaveContact(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    }

                    if (!itemCreated)
                        created = false;

                    objContact = (TORTEZA.SysMessagingItems.ContactItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objContact.Subject;
                    f_InfoObj.Type = ItemType.Contact;
                    f_InfoObj.SavedFilePath = mailPath;
                    f_InfoObj.ReaderID = objContact.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = fileNameChanged;
                    f_InfoObj.OriginalFilePath = tmpOriginalSavedPath;
                    break;

                case "torteza.sysmessagingitems.journalitem":

                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                    {
                        tmpOriginalSavedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                    }
                    itemCreated = objJourToHtml.SaveJournal(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    if (!itemCreated && DiskFullContinue)
                    {
                        itemCreated = objJourToHtml.SaveJournal(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);


                    }

                    if (!itemCreated)
                        created = false;

                    objJournal = (TORTEZA.SysMessagingItems.JournalItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objJournal.Subject;
                    f_InfoObj.Type = ItemType.Journal;
                    f_InfoObj.SavedFilePath = mailPath;
                    f_InfoObj.ReaderID = objJournal.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = fileNameChanged;
                    f_InfoObj.OriginalFilePath = tmpOriginalSavedPath;
                    break;

                case "torteza.sysmessagingitems.noteitem":

                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                    {
                        tmpOriginalSavedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                    }
                    itemCreated = objNoteToHtml.SaveNote(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    if (!itemCreated && DiskFullContinue)
                    {
                        itemCreated = objNoteToHtml.SaveNote(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);


                    }

                    if (!itemCreated)
                        created = false;

                    objNote = (TORTEZA.SysMessagingItems.NoteItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objNote.Subject;
                    f_InfoObj.Type = ItemType.StickyNote;
                    f_InfoObj.SavedFilePath = mailPath;
                    f_InfoObj.ReaderID = objNote.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = fileNameChanged;
                    f_InfoObj.OriginalFilePath = tmpOriginalSavedPath;
                    break;

                case "torteza.sysmessagingitems.taskitem":

                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                    {
                        tmpOriginalSavedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                    }
                    itemCreated = objTaskToHtml.SaveTask(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);
                    if (!itemCreated && DiskFullContinue)
                    {
                        itemCreated = objTaskToHtml.SaveTask(p_Params, out mailPath, out fileNameChanged, gbisDiskfull);

                    }

                    if (!itemCreated)
                        created = false;

                    objTask = (TORTEZA.SysMessagingItems.TaskItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objTask.Subject;
                    f_InfoObj.Type = ItemType.Task;
                    f_InfoObj.SavedFilePath = mailPath;
                    f_InfoObj.ReaderID = objTask.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = fileNameChanged;
                    f_InfoObj.OriginalFilePath = tmpOriginalSavedPath;
                    break;

                default:
                    // An unrecognised item type fails without calling any converter and leaves
                    // f_InfoObj as AddItem created it, so the failure report carries no item
                    // details.
                    itemCreated = false;
                    created = false;
                    ObjLogger.Error(CLASS_NAME + "->Add :: ErrMsg_Invalid_GenericItem");
                    break;
            }
            objMail = null;

        }

        /// <summary>
        /// Returns the ID created in the path constructor.
        /// </summary>
        public override Guid GetWriterID()
        {
            return m_Guid;
        }

        /// <summary>
        /// Nothing is released: the converters and their event subscriptions stay in place for as
        /// long as this object lives.
        /// </summary>
        public override void Release()
        {
            //Its an empty Implementation...
        }

        #endregion Overridden Functions

        #region Export Events

        /// <summary>
        /// Each converter's file-renamed and drive-full events are passed on unchanged to this
        /// writer's own events, so subscribers see them whichever converter raised them.
        /// </summary>
        void objTaskToHtml_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        void objTaskToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void objNoteToHtml_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        void objNoteToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void objJourToHtml_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        void objJourToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void objConToHtml_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        void objConToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void ObjCalendarToHtml_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        void ObjCalendarToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void objMailToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void objMailToHtml_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        #endregion Export Events
    }

}
