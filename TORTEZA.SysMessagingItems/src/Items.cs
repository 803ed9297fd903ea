using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A file attached to an item; AsArray holds its content.
    /// </summary>
    public class Attachment
    {
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public byte[] AsArray { get; set; }
    }

    /// <summary>
    /// What every item carries. Writers print an item's public properties by name, so what is
    /// not to be printed is a field.
    /// </summary>
    public class GenericMessageItem
    {
        public string m_strFolderPath;
        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string Body { get; set; }
        public string HtmlBody { get; set; }
        public string MessageClass { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public List<Attachment> Attachments { get; set; } = new List<Attachment>();

        /// <summary>
        /// "\mailbox name\folder\subfolder" of the folder the item was found in.
        /// </summary>
        public string FolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }
    }

    public class Mail : GenericMessageItem
    {
        public ItemID m_objMail_ID = new ItemID();
        /// <summary>
        /// The item as a MIME (.eml) file, written by the reader.
        /// </summary>
        public string m_strEMLFilePath;
        public string SenderEmailAddress { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedDateTime { get; set; }
        public string TransportMessageHeaders { get; set; }
    }

    public class AppointmentItem : GenericMessageItem
    {
        public ItemID Appointment_ID = new ItemID();
        public string Location { get; set; }
        public string Organizer { get; set; }
        public string RequiredAttendees { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

    public class ContactItem : GenericMessageItem
    {
        public ItemID Contact_ID = new ItemID();
        public string FullName { get; set; }
        public string FileAs { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Email1Address { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public DateTime ReceivedTime { get; set; }

        /// <summary>
        /// The contact's folder path, the same value as FolderPath.
        /// </summary>
        public string FoldePath
        {
            get { return FolderPath; }
            set { FolderPath = value; }
        }
    }

    public class DistListItem : GenericMessageItem
    {
        public ItemID DistList_ID = new ItemID();
        public string DLName { get; set; }
    }

    public class JournalItem : GenericMessageItem
    {
        public ItemID Journal_ID = new ItemID();
        public DateTime ReceivedTime { get; set; }
    }

    public class NoteItem : GenericMessageItem
    {
        public ItemID Note_ID = new ItemID();
    }

    public class TaskItem : GenericMessageItem
    {
        public ItemID Task_ID = new ItemID();
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Status { get; set; }
        public DateTime ReceivedTime { get; set; }
    }
}
