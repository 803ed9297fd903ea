/*
 * Writes folders and items into a PST through Redemption's RDO objects. The factory makes one
 * writer per call, the constructor logs on to the store at the given path at once, and Release
 * logs the session off. A folder path maps to a chain of folders under the store's IPM root,
 * reused or made level by level. Each item is added there with the class it carries, or one
 * derived from its type, then gets its common fields, the fields of its kind and its attachments,
 * and is saved. Success, failure and disk-full events report the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Redemption;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PSTWriter
{
    /// <summary>
    /// The factory that Writer.xml names for "PST_WithOutlook".
    /// </summary>
    public class RedemptionWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new RedemptionWriter(p_objCreateParam.p_strPath);
        }
    }

    /// <summary>
    /// Writes folders and items into a PST store through Outlook Redemption.
    /// </summary>
    public partial class RedemptionWriter
    {
        private RDOSession m_objSession;
        private RDOStore m_objStore;
        /// <summary>
        /// One id per writer instance, returned by GetWriterID.
        /// </summary>
        private Guid m_Guid = Guid.NewGuid();

        public RedemptionWriter(string p_strPSTPath)
        {
            m_objSession = new RDOSession();
            m_objStore = m_objSession.LogonPstStore(p_strPSTPath);
        }

        /// <summary>
        /// Makes each level of the folder's path below the store's root, where missing.
        /// </summary>
        public override bool AddFolder(Folder p_objFolder)
        {
            // Resolving the path is enough; the folder is not kept.
            try
            {
                GetFolder(p_objFolder);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogInformation(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A null folder means the IPM root. The path "\Box\Inbox\" splits into "Box" and "Inbox",
        /// so the mailbox name becomes a top folder under the root. Empty levels are dropped, so
        /// "\Box\\" resolves to "Box".
        /// </summary>
        private RDOFolder GetFolder(Folder p_objFolder)
        {
            RDOFolder objFolder = m_objStore.IPMRootFolder;
            if (p_objFolder == null)
            {
                return objFolder;
            }
            foreach (string strName in p_objFolder.m_folderPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // An existing folder with the name is reused; otherwise a new one is added.
                objFolder = objFolder.Folders[strName] ?? objFolder.Folders.Add(strName);
            }
            return objFolder;
        }

        /// <summary>
        /// Makes the item in its folder with its fields and attachments, and saves it.
        /// </summary>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            ItemInfo objInfo = new ItemInfo();
            objInfo.Subject = objItem.Subject;
            try
            {
                // The folder path is resolved again for every item, and a missing message class is
                // derived from the item's type.
                RDOMail objRDOItem = GetFolder(p_objFolder).Items.Add(objItem.MessageClass ?? MessageClassOf(objItem));
                objRDOItem.Subject = objItem.Subject;
                objRDOItem.Body = objItem.Body;
                objRDOItem.HTMLBody = objItem.HtmlBody;
                objRDOItem.SenderName = objItem.SenderName;
                // Sets the fields of the item's kind and records that kind in the event info.
                objInfo.Type = SetFields(objItem, objRDOItem);
                foreach (Attachment attach in objItem.Attachments)
                {
                    // Each attachment is written to a file, attached from that path and the file
                    // deleted; an attachment whose file does not exist is skipped.
                    string strPath = SaveAttachToFile(null, attach);
                    if (File.Exists(strPath))
                    {
                        objRDOItem.Attachments.Add(strPath);
                        File.Delete(strPath);
                    }
                }
                objRDOItem.Save();
                RaiseOnExportSuccess(objInfo);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogInformation(ex.Message);
                // Disk full is recognised only by this text in the message; the failure event is
                // raised in either case.
                if (ex.Message.Contains("not enough space")) RaiseOnExportDriveFull();
                objInfo.ErrorMsg = ex.Message;
                RaiseOnExportFailure(objInfo);
                return false;
            }
        }

        /// <summary>
        /// Gives the class that RaiseItem's reader side checks for each kind, and "IPM.Note" for
        /// mail or anything else.
        /// </summary>
        private static string MessageClassOf(GenericMessageItem p_objItem)
        {
            if (p_objItem is AppointmentItem) return "IPM.Appointment";
            if (p_objItem is ContactItem) return "IPM.Contact";
            if (p_objItem is DistListItem) return "IPM.DistList";
            if (p_objItem is JournalItem) return "IPM.Activity";
            if (p_objItem is NoteItem) return "IPM.StickyNote";
            if (p_objItem is TaskItem) return "IPM.Task";
            return "IPM.Note";
        }

        /// <summary>
        /// The fields of the item's kind; returns the kind.
        /// </summary>
        private static ItemType SetFields(GenericMessageItem p_objItem, RDOMail p_objRDOItem)
        {
            // Mail is checked first. Appointments, contacts and tasks get their fields only when
            // the Redemption object is of the matching type.
            Mail objMail = p_objItem as Mail;
            AppointmentItem objAppointment = p_objItem as AppointmentItem;
            ContactItem objContact = p_objItem as ContactItem;
            TaskItem objTask = p_objItem as TaskItem;
            RDOAppointmentItem objRDOAppointment = p_objRDOItem as RDOAppointmentItem;
            RDOContactItem objRDOContact = p_objRDOItem as RDOContactItem;
            RDOTaskItem objRDOTask = p_objRDOItem as RDOTaskItem;
            if (objMail != null)
            {
                p_objRDOItem.SenderEmailAddress = objMail.SenderEmailAddress;
                p_objRDOItem.To = objMail.To;
                p_objRDOItem.CC = objMail.CC;
                p_objRDOItem.BCC = objMail.BCC;
                p_objRDOItem.SentOn = objMail.SentOn;
                p_objRDOItem.ReceivedTime = objMail.ReceivedDateTime;
                return ItemType.Mail;
            }
            if (objAppointment != null && objRDOAppointment != null)
            {
                objRDOAppointment.Start = objAppointment.Start;
                objRDOAppointment.End = objAppointment.End;
                objRDOAppointment.Location = objAppointment.Location;
                objRDOAppointment.To = objAppointment.RequiredAttendees;
                return ItemType.Appointment;
            }
            if (objContact != null && objRDOContact != null)
            {
                objRDOContact.FullName = objContact.FullName;
                objRDOContact.CompanyName = objContact.CompanyName;
                objRDOContact.JobTitle = objContact.JobTitle;
                objRDOContact.Email1Address = objContact.Email1Address;
                objRDOContact.BusinessTelephoneNumber = objContact.BusinessTelephoneNumber;
                objRDOContact.HomeTelephoneNumber = objContact.HomeTelephoneNumber;
                objRDOContact.MobileTelephoneNumber = objContact.MobileTelephoneNumber;
                return ItemType.Contact;
            }
            if (objTask != null && objRDOTask != null)
            {
                objRDOTask.StartDate = objTask.StartDate;
                objRDOTask.DueDate = objTask.DueDate;
                return ItemType.Task;
            }
            // Any other item gets no extra fields and is reported as DistList, Journal or
            // StickyNote according to its own type.
            return p_objItem is DistListItem ? ItemType.DistList : p_objItem is JournalItem ? ItemType.Journal : ItemType.StickyNote;
        }

        public override Guid GetWriterID()
        {
            return m_Guid;
        }

        /// <summary>
        /// Logs the session off; the store is not used after this.
        /// </summary>
        public override void Release()
        {
            m_objSession.Logoff();
        }
    }
}
