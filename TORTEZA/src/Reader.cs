using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    public delegate void MailboxFound(object p_objMailbox);
    public delegate void FolderFound(object p_objFolder);
    public delegate void MailFound(object p_objMail);
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void DistributionListFound(DistListItem p_objDistList);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void NoteFound(NoteItem p_objNote);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);

    /// <summary>
    /// The class a reader plug-in names in Reader.xml; it makes the reader.
    /// </summary>
    public abstract class IReaderFactory
    {
        public abstract Reader2.IReader2 CreateInstance(CreateParam p_objCreateParam, string p_strReaderID);
    }
}

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// An input plug-in: Scan reads the source and raises what it finds, in order: the mailbox,
    /// then each folder followed by its items and its completion.
    /// </summary>
    public interface IReader2
    {
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event DistributionListFound eventDistListFound;
        event JournalFound eventJournalFound;
        event NoteFound eventNoteFound;
        event TaskFound eventTaskFound;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;
        bool Scan(ScanParams p_objScanParams);
        bool StopProcess();
    }
}
