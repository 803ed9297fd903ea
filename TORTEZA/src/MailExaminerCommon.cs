using System.IO;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// What a reader is made for: the file it reads and the folder for its scratch files.
    /// </summary>
    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
    }

    public enum ScanType
    {
        PreviewMailBox
    }

    public enum Mode
    {
        RefreshFolderOfItemsList,
        PreviewCategorywiseMailDetail
    }

    /// <summary>
    /// Which kinds of item a scan raises.
    /// </summary>
    public class CheckItemType
    {
        public bool bCkhMail;
        public bool bCkhCalendar;
        public bool bCkhContact;
        public bool bCkhDistList;
        public bool bCkhJournal;
        public bool bCkhNote;
        public bool bCkhTask;
    }

    public class FilterOption
    {
        public bool bIsEmailFilter;
        public bool bIsCalFilter;
        public bool bIsTaskFilter;
        public bool bIsHTML;
        public CheckItemType ObjChkItemType;
    }

    public class GetParams
    {
        public Mode EnumMode;
        public bool IsCalculateMD5;
        public bool PreviewAll;
        public FilterOption ObjectFilter;
    }

    public class ScanParams
    {
        public ScanType m_objScanType;
        public GetParams m_objGetParams;
        public bool m_bMaintainFolderHiearchy;
        public bool m_bSkipSystemFolders;
        public CheckItemType m_ObjScanObjectList;
    }

    /// <summary>
    /// Raised after the last item of a folder.
    /// </summary>
    public class ClsFolderCompletion
    {
        public Folder m_objFolder;
        public int m_iItemCount;
    }

    /// <summary>
    /// Reads the program's XML settings files. They ship as plain XML; this returns the text of
    /// such a file and decodes nothing, so anything else gives null.
    /// </summary>
    public class FileProtection
    {
        public string DecryptXMLFile(string p_strFilePath)
        {
            string strText = File.ReadAllText(p_strFilePath);
            return strText.TrimStart('\uFEFF', ' ', '\t', '\r', '\n').StartsWith("<") ? strText : null;
        }
    }
}
