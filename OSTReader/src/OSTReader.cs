/*
 * Walks an Outlook store file through libpff, depth first, and turns what it finds into the
 * reader's mailbox, folder, item and progress events. Scan opens the file, names the mailbox and
 * counts every message in the tree to size the progress. ReadSubFolders then recurses through the
 * folders, ReadMessages visits each message, and RaiseItem picks the item kind from the message
 * class, fills the common fields through Fill and raises the matching event. Mails are also
 * converted to .eml files under the destination path's EML folder before their event is raised.
 * The stop flag, the item counters and the last reported percentage are instance state that each
 * Scan resets and every step of the walk reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace OSTReader
{
    /// <summary>
    /// The factory that Reader.xml names for "Microsoft Outlook".
    /// </summary>
    public class OSTReaderFactory : IReaderFactory
    {
        /// <summary>
        /// Each call makes a new reader, so each reader holds its own scan state.
        /// </summary>
        public override IReader2 CreateInstance(CreateParam p_objCreateParam, string p_strReaderID)
        {
            return new OSTReader(p_objCreateParam, p_strReaderID);
        }
    }

    /// <summary>
    /// Reads an Outlook .ost (or .pst) file through libpff and raises its mailbox, folders and
    /// items. Mails are also written as .eml files under the destination path.
    /// </summary>
    public class OSTReader : IReader2
    {
        // MAPI property ids (libpff's entry types, libpff/mapi.h).
        private const uint SUBJECT = 0x0037, MESSAGE_CLASS = 0x001a, CLIENT_SUBMIT_TIME = 0x0039, TRANSPORT_HEADERS = 0x007d,
            RECIPIENT_TYPE = 0x0c15, SENDER_NAME = 0x0c1a, SENDER_EMAIL = 0x0c1f, DISPLAY_TO = 0x0e04, DELIVERY_TIME = 0x0e06,
            DISPLAY_NAME = 0x3001, EMAIL_ADDRESS = 0x3003, SMTP_ADDRESS = 0x39fe, CREATION_TIME = 0x3007, MODIFICATION_TIME = 0x3008,
            ATTACH_FILENAME_SHORT = 0x3704, ATTACH_FILENAME_LONG = 0x3707,
            COMPANY = 0x3a16, JOB_TITLE = 0x3a17, BUSINESS_PHONE = 0x3a08, HOME_PHONE = 0x3a09, MOBILE_PHONE = 0x3a1c,
            POSTAL_ADDRESS = 0x3a15, FILE_UNDER = 0x8005, DIST_LIST_NAME = 0x8053, CONTACT_EMAIL_1 = 0x8083,
            TASK_STATUS = 0x8101, TASK_START = 0x8104, TASK_DUE = 0x8105,
            APPOINTMENT_LOCATION = 0x8208, APPOINTMENT_START = 0x820d, APPOINTMENT_END = 0x820e;

        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;
        /// <summary>
        /// Receives whole percentages from RaisePercentage.
        /// </summary>
        public event UpdatePercentage eGetPercentage;
        /// <summary>
        /// Receives the number of items raised in the folder, which leaves out unwanted kinds and
        /// messages that could not be opened.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;

        private CreateParam m_objCreateParam;
        private string m_strReaderID;
        /// <summary>
        /// Volatile so that a StopProcess call from another thread is seen by the loops of a
        /// running scan.
        /// </summary>
        private volatile bool m_bStop;
        /// <summary>
        /// Set by CountItems before the walk; it is the denominator of the percentage.
        /// </summary>
        private int m_iTotalItems;
        /// <summary>
        /// Counts every message index visited, including ones that failed to open or were not
        /// raised.
        /// </summary>
        private int m_iReadItems;
        /// <summary>
        /// Last percentage raised; Scan sets it to -1 so that the first value, even 0, is always
        /// raised.
        /// </summary>
        private int m_iPercentage;

        public OSTReader(CreateParam p_objCreateParam, string p_strReaderID)
        {
            m_objCreateParam = p_objCreateParam;
            m_strReaderID = p_strReaderID;
        }

        /// <summary>
        /// Only sets the flag: the message or folder in progress finishes, the loops stop before
        /// the next one, and Scan then returns false. Always returns true.
        /// </summary>
        public bool StopProcess()
        {
            m_bStop = true;
            return true;
        }

        /// <summary>
        /// Reads the whole file on the calling thread; false when libpff cannot open it or the
        /// scan was stopped.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            IntPtr err = IntPtr.Zero, file, root;
            // Cleared so that a stop requested during an earlier scan does not end this one.
            m_bStop = false;
            LibPff.Ok(LibPff.libpff_file_initialize(out file, ref err), ref err);
            try
            {
                // A file that cannot be opened, or has no root folder, makes Scan return false;
                // the finally block still closes and frees the handle.
                if (!LibPff.Ok(LibPff.libpff_file_open(file, m_objCreateParam.m_strSourcePath, LibPff.OPEN_READ, ref err), ref err)
                    || !LibPff.Ok(LibPff.libpff_file_get_root_folder(file, out root, ref err), ref err))
                {
                    return false;
                }
                Mailbox objMailbox = new Mailbox();
                objMailbox.m_objMailboxID.m_strMailboxID = m_objCreateParam.m_strSourcePath;
                objMailbox.m_objMailboxID.m_strReaderID = m_strReaderID;
                // The store's display name if it has one; otherwise the file name, so
                // "D:\data\box.ost" gives "box.ost".
                objMailbox.m_strMailboxName = GetStoreName(file) ?? Path.GetFileName(m_objCreateParam.m_strSourcePath);
                // The full tree is walked once here to count messages, then walked again to read
                // them.
                m_iTotalItems = CountItems(root);
                m_iReadItems = 0;
                m_iPercentage = -1;
                if (eGetMailbox != null) eGetMailbox(objMailbox);
                // The root folder itself is not raised, only its sub folders, whose paths start
                // with "\name\". Null scan params mean every kind of item is wanted.
                ReadSubFolders(root, "\\" + objMailbox.m_strMailboxName + "\\", objMailbox, p_objScanParams == null ? null : p_objScanParams.m_ObjScanObjectList);
                LibPff.Free(ref root);
                // A stopped scan returns false without the final 100 percent.
                if (m_bStop)
                {
                    return false;
                }
                // Setting the count to the total makes the last report 100, even when some counted
                // messages were never visited.
                m_iReadItems = m_iTotalItems;
                RaisePercentage();
                return true;
            }
            finally
            {
                // Close and free run on every exit, including the early false return.
                LibPff.Ok(LibPff.libpff_file_close(file, ref err), ref err);
                LibPff.Ok(LibPff.libpff_file_free(ref file, ref err), ref err);
            }
        }

        /// <summary>
        /// Returns null when the message store cannot be read or its display name is empty, which
        /// lets Scan fall back to the file name.
        /// </summary>
        private static string GetStoreName(IntPtr p_File)
        {
            IntPtr err = IntPtr.Zero, store;
            if (!LibPff.Ok(LibPff.libpff_file_get_message_store(p_File, out store, ref err), ref err))
            {
                return null;
            }
            string strName = LibPff.ItemString(store, 0, DISPLAY_NAME);
            LibPff.Free(ref store);
            return string.IsNullOrEmpty(strName) ? null : strName;
        }

        /// <summary>
        /// Sums the sub message counts of this folder and of every folder below it, whatever their
        /// kind. A count that cannot be read adds 0, and each sub folder handle is freed once its
        /// subtree is counted.
        /// </summary>
        private static int CountItems(IntPtr p_Folder)
        {
            IntPtr err = IntPtr.Zero, sub;
            int iMessages, iFolders;
            int iCount = LibPff.Ok(LibPff.libpff_folder_get_number_of_sub_messages(p_Folder, out iMessages, ref err), ref err) ? iMessages : 0;
            if (LibPff.Ok(LibPff.libpff_folder_get_number_of_sub_folders(p_Folder, out iFolders, ref err), ref err))
            {
                for (int i = 0; i < iFolders; i++)
                {
                    if (LibPff.Ok(LibPff.libpff_folder_get_sub_folder(p_Folder, i, out sub, ref err), ref err))
                    {
                        iCount += CountItems(sub);
                        LibPff.Free(ref sub);
                    }
                }
            }
            return iCount;
        }

        /// <summary>
        /// Raises each sub folder, then its items, then its own sub folders. A folder's path is
        /// "\mailbox name\folder\sub folder\".
        /// </summary>
        private void ReadSubFolders(IntPtr p_Folder, string p_strParentPath, Mailbox p_objMailbox, CheckItemType p_objTypes)
        {
            IntPtr err = IntPtr.Zero, sub;
            int iFolders;
            // A folder whose sub folder count cannot be read adds no folders.
            if (!LibPff.Ok(LibPff.libpff_folder_get_number_of_sub_folders(p_Folder, out iFolders, ref err), ref err))
            {
                return;
            }
            // The stop flag is checked before each sub folder; the recursive calls check it as
            // well.
            for (int i = 0; i < iFolders && !m_bStop; i++)
            {
                // A sub folder that cannot be opened is skipped with its whole subtree, but its
                // messages stay in the total.
                if (!LibPff.Ok(LibPff.libpff_folder_get_sub_folder(p_Folder, i, out sub, ref err), ref err))
                {
                    continue;
                }
                uint id;
                UIntPtr size;
                string strName = "";
                // An unreadable or zero name size leaves the name empty, so a parent "\Box\" gives
                // the path "\Box\\".
                if (LibPff.Ok(LibPff.libpff_folder_get_utf8_name_size(sub, out size, ref err), ref err) && size != UIntPtr.Zero)
                {
                    byte[] buffer = new byte[(int)size];
                    strName = LibPff.Ok(LibPff.libpff_folder_get_utf8_name(sub, buffer, size, ref err), ref err) ? LibPff.Utf8(buffer) : "";
                }
                // The identifier's result is not checked; id becomes the folder id as a decimal
                // string.
                LibPff.Ok(LibPff.libpff_item_get_identifier(sub, out id, ref err), ref err);
                // The items and sub folders take this path: a listener may change the folder's.
                string strPath = p_strParentPath + strName + "\\";
                Folder objFolder = new Folder();
                objFolder.m_strFolderName = strName;
                objFolder.m_folderPath = strPath;
                objFolder.m_strMailboxName = p_objMailbox.m_strMailboxName;
                objFolder.m_objFolderID.m_strFolderID = id.ToString();
                objFolder.m_objFolderID.m_objMailboxId = p_objMailbox.m_objMailboxID;
                if (eGetFolder != null) eGetFolder(objFolder);
                // A folder's own messages are read before its sub folders, so listeners see every
                // item of a folder before any folder below it.
                int iItems = ReadMessages(sub, objFolder, strPath, p_objTypes);
                // A stopped scan raises no completion for the folder it was in.
                if (eFolderItemsCompletion != null && !m_bStop)
                {
                    ClsFolderCompletion objCompletion = new ClsFolderCompletion();
                    objCompletion.m_objFolder = objFolder;
                    objCompletion.m_iItemCount = iItems;
                    eFolderItemsCompletion(objCompletion);
                }
                ReadSubFolders(sub, strPath, p_objMailbox, p_objTypes);
                // The handle stays open until the whole subtree below it has been read.
                LibPff.Free(ref sub);
            }
        }

        /// <summary>
        /// Returns how many messages were raised; that number becomes the folder's completion
        /// count.
        /// </summary>
        private int ReadMessages(IntPtr p_Folder, Folder p_objFolder, string p_strPath, CheckItemType p_objTypes)
        {
            IntPtr err = IntPtr.Zero, message;
            int iMessages, iRaised = 0;
            if (!LibPff.Ok(LibPff.libpff_folder_get_number_of_sub_messages(p_Folder, out iMessages, ref err), ref err))
            {
                return 0;
            }
            for (int i = 0; i < iMessages && !m_bStop; i++)
            {
                if (LibPff.Ok(LibPff.libpff_folder_get_sub_message(p_Folder, i, out message, ref err), ref err))
                {
                    if (RaiseItem(message, p_objFolder, p_strPath, p_objTypes)) iRaised++;
                    LibPff.Free(ref message);
                }
                // Progress advances for every index, so failed messages still count toward 100
                // percent.
                m_iReadItems++;
                RaisePercentage();
            }
            return iRaised;
        }

        /// <summary>
        /// Raises the message as the kind its message class names; mail for any other class.
        /// </summary>
        private bool RaiseItem(IntPtr p_Message, Folder p_objFolder, string p_strPath, CheckItemType p_objTypes)
        {
            // A message without a class is handled as a mail.
            string strClass = LibPff.MessageString(p_Message, MESSAGE_CLASS) ?? "IPM.Note";
            uint id;
            IntPtr err = IntPtr.Zero;
            // The identifier's result is not checked; the item id is the decimal identifier inside
            // the folder's id.
            LibPff.Ok(LibPff.libpff_item_get_identifier(p_Message, out id, ref err), ref err);
            ItemID objID = new ItemID();
            objID.m_strItemID = id.ToString();
            objID.m_objFolderID = p_objFolder.m_objFolderID;
            // The class is tested in a fixed order: appointment, contact, distribution list,
            // journal, sticky note, task, and mail for anything else.
            if (IsClass(strClass, "IPM.Appointment"))
            {
                AppointmentItem objItem = Fill(new AppointmentItem(), p_Message, p_strPath, strClass);
                objItem.Appointment_ID = objID;
                objItem.Location = LibPff.ItemString(p_Message, 0, APPOINTMENT_LOCATION);
                objItem.Start = LibPff.ItemTime(p_Message, APPOINTMENT_START);
                objItem.End = LibPff.ItemTime(p_Message, APPOINTMENT_END);
                // The organizer is the sender name that Fill has already read.
                objItem.Organizer = objItem.SenderName;
                objItem.RequiredAttendees = LibPff.MessageString(p_Message, DISPLAY_TO);
                objItem.ReceivedTime = ReceivedTime(p_Message);
                return Raise(p_objTypes == null || p_objTypes.bCkhCalendar, eventCalendarFound, objItem);
            }
            if (IsClass(strClass, "IPM.Contact"))
            {
                ContactItem objItem = Fill(new ContactItem(), p_Message, p_strPath, strClass);
                objItem.Contact_ID = objID;
                objItem.FullName = LibPff.MessageString(p_Message, DISPLAY_NAME);
                objItem.FileAs = LibPff.ItemString(p_Message, 0, FILE_UNDER);
                objItem.CompanyName = LibPff.MessageString(p_Message, COMPANY);
                objItem.JobTitle = LibPff.MessageString(p_Message, JOB_TITLE);
                objItem.Email1Address = LibPff.ItemString(p_Message, 0, CONTACT_EMAIL_1);
                objItem.BusinessTelephoneNumber = LibPff.MessageString(p_Message, BUSINESS_PHONE);
                objItem.HomeTelephoneNumber = LibPff.MessageString(p_Message, HOME_PHONE);
                objItem.MobileTelephoneNumber = LibPff.MessageString(p_Message, MOBILE_PHONE);
                objItem.BusinessAddress = LibPff.MessageString(p_Message, POSTAL_ADDRESS);
                objItem.ReceivedTime = ReceivedTime(p_Message);
                return Raise(p_objTypes == null || p_objTypes.bCkhContact, eventContactFound, objItem);
            }
            if (IsClass(strClass, "IPM.DistList"))
            {
                DistListItem objItem = Fill(new DistListItem(), p_Message, p_strPath, strClass);
                objItem.DistList_ID = objID;
                objItem.DLName = LibPff.ItemString(p_Message, 0, DIST_LIST_NAME);
                return Raise(p_objTypes == null || p_objTypes.bCkhDistList, eventDistListFound, objItem);
            }
            if (IsClass(strClass, "IPM.Activity"))
            {
                JournalItem objItem = Fill(new JournalItem(), p_Message, p_strPath, strClass);
                objItem.Journal_ID = objID;
                objItem.ReceivedTime = ReceivedTime(p_Message);
                return Raise(p_objTypes == null || p_objTypes.bCkhJournal, eventJournalFound, objItem);
            }
            if (IsClass(strClass, "IPM.StickyNote"))
            {
                NoteItem objItem = Fill(new NoteItem(), p_Message, p_strPath, strClass);
                objItem.Note_ID = objID;
                return Raise(p_objTypes == null || p_objTypes.bCkhNote, eventNoteFound, objItem);
            }
            if (IsClass(strClass, "IPM.Task"))
            {
                TaskItem objItem = Fill(new TaskItem(), p_Message, p_strPath, strClass);
                objItem.Task_ID = objID;
                objItem.StartDate = LibPff.ItemTime(p_Message, TASK_START);
                objItem.DueDate = LibPff.ItemTime(p_Message, TASK_DUE);
                // Missing status leaves Status null.
                uint? status = LibPff.Item32(p_Message, 0, TASK_STATUS);
                // Numbers 0 to 4 map to names by position, so 2 gives "Complete"; any other number
                // comes out as its digits, for example "7".
                objItem.Status = status.HasValue ? ((TaskStatus)status.Value).ToString() : null;
                objItem.ReceivedTime = ReceivedTime(p_Message);
                return Raise(p_objTypes == null || p_objTypes.bCkhTask, eventTaskFound, objItem);
            }
            // Unwanted mail returns before anything is read, and it does not count as raised.
            if (p_objTypes != null && !p_objTypes.bCkhMail)
            {
                return false;
            }
            Mail objMail = Fill(new Mail(), p_Message, p_strPath, strClass);
            objMail.m_objMail_ID = objID;
            objMail.SenderEmailAddress = LibPff.MessageString(p_Message, SENDER_EMAIL);
            objMail.SentOn = LibPff.ItemTime(p_Message, CLIENT_SUBMIT_TIME);
            objMail.ReceivedDateTime = ReceivedTime(p_Message);
            objMail.TransportMessageHeaders = LibPff.MessageString(p_Message, TRANSPORT_HEADERS);
            ReadRecipients(p_Message, objMail);
            // Writes the .eml into an EML folder under the destination path before listeners see
            // the mail; the mail is passed by ref, so the converter can replace it.
            new MailManipulator().convertEmailItemToEml(ref objMail, Path.Combine(m_objCreateParam.m_strDestinationPath, "EML"), null);
            // Counts as raised even when no one listens.
            if (eGetMail != null) eGetMail(objMail);
            return true;
        }

        /// <summary>
        /// Names the task status numbers 0 to 4 by position.
        /// </summary>
        private enum TaskStatus { NotStarted, InProgress, Complete, Waiting, Deferred }

        /// <summary>
        /// Matches the class itself or any class that extends it with a dot, ignoring case:
        /// "ipm.task.x" matches "IPM.Task", but "IPM.TaskRequest" does not.
        /// </summary>
        private static bool IsClass(string p_strClass, string p_strPrefix)
        {
            return p_strClass.Equals(p_strPrefix, StringComparison.OrdinalIgnoreCase)
                || p_strClass.StartsWith(p_strPrefix + ".", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Raises the item's event when its kind is wanted; returns whether it was.
        /// </summary>
        private static bool Raise(bool p_bWanted, Delegate p_Event, GenericMessageItem p_objItem)
        {
            // DynamicInvoke lets one method call events of different delegate types; an exception
            // thrown by a handler comes back wrapped in TargetInvocationException.
            if (p_bWanted && p_Event != null) p_Event.DynamicInvoke(p_objItem);
            // Returns whether the kind was wanted, not whether anyone listened.
            return p_bWanted;
        }

        private static DateTime ReceivedTime(IntPtr p_Message)
        {
            DateTime dtTime = LibPff.ItemTime(p_Message, DELIVERY_TIME);
            // DateTime.MinValue counts as absent, so a missing delivery time falls back to the
            // creation time.
            return dtTime != DateTime.MinValue ? dtTime : LibPff.ItemTime(p_Message, CREATION_TIME);
        }

        /// <summary>
        /// What every kind of item carries: folder, subject, sender, dates, bodies, attachments.
        /// </summary>
        private static T Fill<T>(T p_objItem, IntPtr p_Message, string p_strPath, string p_strClass) where T : GenericMessageItem
        {
            IntPtr err = IntPtr.Zero;
            UIntPtr size;
            p_objItem.FolderPath = p_strPath;
            p_objItem.MessageClass = p_strClass;
            // A missing subject becomes empty, so the prefix check below can read Length.
            p_objItem.Subject = LibPff.MessageString(p_Message, SUBJECT) ?? "";
            // A stored subject may start with 0x01 and a character that gives its prefix length.
            if (p_objItem.Subject.Length >= 2 && p_objItem.Subject[0] == '\x01') p_objItem.Subject = p_objItem.Subject.Substring(2);
            p_objItem.SenderName = LibPff.MessageString(p_Message, SENDER_NAME) ?? "";
            p_objItem.CreationTime = LibPff.ItemTime(p_Message, CREATION_TIME);
            p_objItem.LastModificationTime = LibPff.ItemTime(p_Message, MODIFICATION_TIME);
            // The body is read only when its size can be read and is not zero; otherwise Body is
            // left as it was. A failed read sets it to null. The HTML body follows the same rule.
            if (LibPff.Ok(LibPff.libpff_message_get_plain_text_body_size(p_Message, out size, ref err), ref err) && size != UIntPtr.Zero)
            {
                byte[] buffer = new byte[(int)size];
                p_objItem.Body = LibPff.Ok(LibPff.libpff_message_get_plain_text_body(p_Message, buffer, size, ref err), ref err) ? LibPff.Utf8(buffer) : null;
            }
            if (LibPff.Ok(LibPff.libpff_message_get_html_body_size(p_Message, out size, ref err), ref err) && size != UIntPtr.Zero)
            {
                byte[] buffer = new byte[(int)size];
                p_objItem.HtmlBody = LibPff.Ok(LibPff.libpff_message_get_html_body(p_Message, buffer, size, ref err), ref err) ? LibPff.Utf8(buffer) : null;
            }
            // Attachments are added to the item's existing list.
            ReadAttachments(p_Message, p_objItem);
            return p_objItem;
        }

        private static void ReadAttachments(IntPtr p_Message, GenericMessageItem p_objItem)
        {
            IntPtr err = IntPtr.Zero, attachment;
            int iCount, iType;
            ulong lSize;
            if (!LibPff.Ok(LibPff.libpff_message_get_number_of_attachments(p_Message, out iCount, ref err), ref err))
            {
                return;
            }
            for (int i = 0; i < iCount; i++)
            {
                if (!LibPff.Ok(LibPff.libpff_message_get_attachment(p_Message, i, out attachment, ref err), ref err))
                {
                    continue;
                }
                // Only attachments of the data type are kept; others, such as embedded messages,
                // are skipped.
                if (LibPff.Ok(LibPff.libpff_attachment_get_type(attachment, out iType, ref err), ref err) && iType == LibPff.ATTACHMENT_TYPE_DATA
                    && LibPff.Ok(LibPff.libpff_attachment_get_data_size(attachment, out lSize, ref err), ref err))
                {
                    Attachment objAttachment = new Attachment();
                    // The long file name is preferred over the short one; the display name falls
                    // back to the file name.
                    objAttachment.FileName = LibPff.ItemString(attachment, 0, ATTACH_FILENAME_LONG) ?? LibPff.ItemString(attachment, 0, ATTACH_FILENAME_SHORT);
                    objAttachment.DisplayName = LibPff.ItemString(attachment, 0, DISPLAY_NAME) ?? objAttachment.FileName;
                    // The whole attachment is held in memory.
                    byte[] data = new byte[lSize];
                    // A zero size skips the read and keeps an empty array.
                    long lRead = lSize == 0 ? 0 : (long)LibPff.libpff_attachment_data_read_buffer(attachment, data, (UIntPtr)lSize, ref err);
                    LibPff.Ok(0, ref err);
                    // A negative read result drops the attachment.
                    if (lRead >= 0)
                    {
                        objAttachment.AsArray = data;
                        p_objItem.Attachments.Add(objAttachment);
                    }
                }
                // Every attachment handle is freed, whether it was kept or not.
                LibPff.Free(ref attachment);
            }
        }

        /// <summary>
        /// To, CC and BCC as "Name &lt;address&gt;" joined with "; ".
        /// </summary>
        private static void ReadRecipients(IntPtr p_Message, Mail p_objMail)
        {
            // When the recipients cannot be read, To, CC and BCC are left unchanged.
            IntPtr err = IntPtr.Zero, recipients;
            uint iSets;
            if (!LibPff.Ok(LibPff.libpff_message_get_recipients(p_Message, out recipients, ref err), ref err))
            {
                return;
            }
            // Index 0 collects To, index 1 collects CC and index 2 collects BCC, for recipient
            // types 1 to 3.
            List<string>[] lists = { new List<string>(), new List<string>(), new List<string>() };
            if (LibPff.Ok(LibPff.libpff_item_get_number_of_sets(recipients, out iSets, ref err), ref err))
            {
                for (int i = 0; i < iSets; i++)
                {
                    string strName = LibPff.ItemString(recipients, i, DISPLAY_NAME) ?? "";
                    // The SMTP address is preferred over the plain email address.
                    string strAddress = LibPff.ItemString(recipients, i, SMTP_ADDRESS) ?? LibPff.ItemString(recipients, i, EMAIL_ADDRESS);
                    // A recipient without a type counts as To.
                    uint iType = LibPff.Item32(recipients, i, RECIPIENT_TYPE) ?? 1;
                    // An address containing "@" is wrapped after the name, as "name <address>";
                    // any other address is dropped and the name is used alone.
                    string strEntry = strAddress != null && strAddress.Contains("@") ? strName + " <" + strAddress + ">" : strName;
                    // Types outside 1 to 3 and blank entries are left out.
                    if (iType >= 1 && iType <= 3 && strEntry.Trim().Length > 0) lists[iType - 1].Add(strEntry.Trim());
                }
            }
            LibPff.Free(ref recipients);
            p_objMail.To = string.Join("; ", lists[0].ToArray());
            p_objMail.CC = string.Join("; ", lists[1].ToArray());
            p_objMail.BCC = string.Join("; ", lists[2].ToArray());
        }

        /// <summary>
        /// Raises the share of items read, once for each new whole percent; the last is 100.
        /// </summary>
        private void RaisePercentage()
        {
            // Integer division: 1 of 3 read gives 33, 199 of 200 gives 99, and an empty store
            // gives 100.
            int iPercentage = m_iTotalItems == 0 ? 100 : m_iReadItems * 100 / m_iTotalItems;
            if (iPercentage == 100 && m_iReadItems < m_iTotalItems) iPercentage = 99;
            // Each value is raised once. 100 is raised only when every counted item has been read
            // and the scan was not stopped, which Scan's final call provides.
            if (iPercentage != m_iPercentage && (iPercentage < 100 || m_iReadItems == m_iTotalItems && !m_bStop))
            {
                m_iPercentage = iPercentage;
                if (eGetPercentage != null) eGetPercentage(iPercentage);
            }
        }
    }
}
