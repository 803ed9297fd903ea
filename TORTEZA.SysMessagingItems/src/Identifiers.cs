namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Names the mailbox a folder belongs to and the reader that found it.
    /// </summary>
    public class MailboxID
    {
        public string m_strMailboxID;
        public string m_strReaderID;
    }

    /// <summary>
    /// Names a folder, unique within its mailbox.
    /// </summary>
    public class FolderID
    {
        public string m_strFolderID;
        public MailboxID m_objMailboxId = new MailboxID();
    }

    /// <summary>
    /// Names an item and the folder it was found in.
    /// </summary>
    public class ItemID
    {
        public string m_strItemID;
        public FolderID m_objFolderID = new FolderID();
    }

    public class Mailbox
    {
        public string m_strMailboxName;
        public MailboxID m_objMailboxID = new MailboxID();
    }

    /// <summary>
    /// A folder of a mailbox; m_folderPath is "\mailbox name\folder\subfolder".
    /// </summary>
    public class Folder
    {
        public string m_folderPath;
        public string m_strFolderName;
        public string m_strMailboxName;
        public FolderID m_objFolderID = new FolderID();
    }
}
