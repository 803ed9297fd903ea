namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kinds of item. The writers and the counting code name them differently; every name of a
    /// kind is the same value.
    /// </summary>
    public enum ItemType
    {
        Invalid = 0,
        Mail = 1,
        MAIL = Mail,
        Appointment = 2,
        Calendar = Appointment,
        CALENDAR = Appointment,
        Contact = 3,
        CONTACT = Contact,
        DistList = 4,
        Journal = 5,
        JOURNAL = Journal,
        StickyNote = 6,
        Task = 7,
        TASK = Task
    }

    /// <summary>
    /// What a writer reports of an item it wrote or failed to write.
    /// </summary>
    public class ItemInfo
    {
        public ItemType Type;
        public string Subject;
        public string EmlPath;
        public string SavedFilePath;
        public string OriginalFilePath;
        public bool FileNameChanged;
        public string ReaderID;
        public string ErrorMsg;
    }

    /// <summary>
    /// A file that a writer saved under another name than the one asked for.
    /// </summary>
    public class ExportFileInfo
    {
        public string OriginalFileName;
        public string ChangedFileName;
    }
}
