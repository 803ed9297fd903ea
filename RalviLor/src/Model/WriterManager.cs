using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using TORTEZA.WriterManager;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using SysFramework.Tools;
using RalviLor.Classes;
using log4net;
using Logger = TORTEZA.Logger;
using CreateParams = TORTEZA.SysMessagingItems.CreateParams;

namespace RalviLor.Model
{
    /// <summary>
    /// Every item handler reads state that GetWriter and MailBoxFound set: the export type, the
    /// writer, the mailbox name and the output folders. So those two must run before the folder and
    /// item events of a mailbox arrive. The fields are plain instance state with no locking.
    /// </summary>
    public class WriterManager
    {
        #region ************Variables ************
        /// <summary>
        /// Static, so every instance logs through the same named logger. Almost every error path in
        /// this class writes here instead of rethrowing.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("WriterManager");
        Logger.ExceptionLogger m_LogFileObj = new Logger.ExceptionLogger("WriterManager");
        /// <summary>
        /// Prefix for log messages, combined with the method name as "WriterManager -&gt;Method".
        /// </summary>
        private string CLASS_NAME = "WriterManager";
        MainForm m_objMainForm = null;
        ItemInfo m_objItemInfo = null;
        CreateWriterParams m_objWriterParams = null;
        Folder m_Folder = null;

        /// <summary>
        /// Supplies m_FolderInfo, the folder-ID-to-Folder map used to place items. It also receives
        /// progress through DisplayCount and updateMailsCount, and is told to StopProcess when the
        /// user declines to continue.
        /// </summary>
        BatchOSTManager m_objBatchOSTManager = null;
        Mail m_objMail;
        /// <summary>
        /// Output root. For PST it is the .pst path built in MailBoxFound; for EML, MSG and PDF it
        /// is the destination folder. The long-path helpers create the BRASATRO folder under it,
        /// and the writer receives it as ShortFolderPath.
        /// </summary>
        public string m_FinalPath = null;
        /// <summary>
        /// Writer created by GetWriter. It is never set for EML, so every AddFolder and AddItem
        /// call checks it for null, and EML output is written by ConvertOstToEml itself.
        /// </summary>
        public IWriter m_IWriterObj = null;
        /// <summary>
        /// Set by CheckIfFilePathIsLongEML and read right after by ConvertOstToEml. It chooses
        /// between building a normal path and using the BRASATRO path that method returned.
        /// </summary>
        bool m_PathChanged = false;
        /// <summary>
        /// m_IsWrtObj is GetWriter's return value; m_IsWrtResult is the raw result of GetWriterObj
        /// for the matching branch. Both are cleared at the start of each GetWriter call.
        /// </summary>
        public bool m_IsWrtObj = false;
        public bool m_IsWrtResult = false;
        static bool m_DiskFullContinue = false;
        public int m_UpdateCount = 0;
        /// <summary>
        /// Per-type success counts, zeroed by MailBoxFound and raised by the success handler.
        /// Contacts and distribution lists both raise m_ContCount.
        /// </summary>
        public int m_MailCnt = 0;
        public int m_ContCount = 0;
        public int m_CalCount = 0;
        public int m_TaskCnt = 0;
        public int m_NoteCnt = 0;
        public int m_JournalCnt = 0;
        public int m_DistListCnt = 0;
        /// <summary>
        /// Next number for convention-7 mail names. SelectNamingConvention post-increments it, and
        /// the mail handlers reset it to 1 when the source folder changes.
        /// </summary>
        public int Count = 1;
        /// <summary>
        /// Static, so it totals EML files copied by every instance during the process lifetime. It
        /// is raised only after a File.Copy that did not throw.
        /// </summary>
        public static int m_emlfileCount = 0;
        public int MailCount = 1;
        /// <summary>
        /// Starts at 1, is reset to 0 by EveFolderFound, and rises once for each taken name skipped
        /// in ConvertOstToPDF.
        /// </summary>
        public int m_iCount = 1;
        public int m_MailBoxNameCnt = 0;
        /// <summary>
        /// Naming index for appointments, journals and tasks. Their handlers set it to 7 or 0 just
        /// before calling SelectNamingConvention.
        /// </summary>
        public int m_NewConventionIndex = 0;
        /// <summary>
        /// Running mail count for the current mailbox, zeroed by MailBoxFound. Only the EML path
        /// reports it, through updateMailsCount.
        /// </summary>
        int m_iMailCount = 0;
        /// <summary>
        /// Naming convention from GetWriter's caller. Values 0 to 7 pick the patterns in
        /// SelectNamingConvention, and 7 also turns on the counter names and the BRASATRO fallback
        /// in the MSG, PDF and EML paths.
        /// </summary>
        int m_ConventionIndex = 0;
        /// <summary>
        /// Export type name stored by GetWriter. Every handler compares it with ExportAs member
        /// names to choose a route.
        /// </summary>
        public string m_objExportAs = null;
        /// <summary>
        /// Output of SelectNamingConvention. It carries over between items whenever a call leaves
        /// it unchanged.
        /// </summary>
        string m_NamingConv = null;
        string m_NamingConv1 = null;
        /// <summary>
        /// Holds the source folder of the previous item, so a change of folder can reset Count. The
        /// PDF branches for appointments, contacts, journals and tasks then reuse it for the item's
        /// destination folder.
        /// </summary>
        string m_FinalFolderPath = null;
        string m_TempFolderPath = null;
        /// <summary>
        /// Name of the current mailbox from MailBoxFound. Every EML, MSG and PDF path mapping cuts
        /// this many characters from the start of a folder path, so folder paths must begin with
        /// this name.
        /// </summary>
        string m_MailBoxName = null;
        string m_NamingConvention = null;
        /// <summary>
        /// Last segment of m_strFinalPath. EveFolderFound puts it in place of the mailbox segment
        /// of MSG and PDF folder paths, and the appointment and contact PDF destinations are built
        /// from it.
        /// </summary>
        string m_NewMailBoxName = null;
        /// <summary>
        /// Destination of the previous GetWriter call, kept to detect a change of destination.
        /// </summary>
        string m_strTempDest = null;
        /// <summary>
        /// Full output folder of the current mailbox for EML, MSG and PDF, set by MailBoxFound. The
        /// mail, journal and task handlers append each item's relative folder path to it.
        /// </summary>
        string m_strFinalPath = null;
        /// <summary>
        /// Folder under the user's roaming application-data folder. MailBoxFound creates it when it
        /// is missing.
        /// </summary>
        string TempApplicationPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CDTPL\BatchOSTConverter\";
        /// <summary>
        /// Keys compare case-insensitively. GetWriter clears it when it sees a new destination.
        /// </summary>
        private Dictionary<string, int> f_objdict = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keys compare case-insensitively. EveFolderFound clears it at the start of each folder.
        /// </summary>
        private Dictionary<string, int> str_Mail = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase); 
        #endregion


        /// <summary>
        /// Only stores the two references. Nothing else is set up, so GetWriter and MailBoxFound
        /// must run before any event handler.
        /// </summary>
        public WriterManager(BatchOSTManager p_objBatchOSTManager, MainForm p_objMainForm)
        {
            try
            {
                m_objBatchOSTManager = p_objBatchOSTManager;
                m_objMainForm = p_objMainForm;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns true only when this call created a writer for its export type. EML matches none
        /// of the branches, so it returns false and leaves m_IWriterObj as it was; the EML handlers
        /// never use the writer. The export type and naming choices are stored first because the
        /// handlers read them later, even when writer creation fails.
        /// </summary>
        public bool GetWriter(string p_ExportType, string p_SrcPath , string p_DestPath, 
                               string p_NamingConvention,int p_ConventionIndex, int p_FileCount)
        {
            string strmethodName = "GetWriter";
            m_objExportAs = p_ExportType;
            m_IsWrtObj = false;
            m_IsWrtResult = false;
            string p_WriterClassName = null;
            string p_WriterDllPath = null;
            string p_PSTFileName = null;
            int counter = 1;
            m_NamingConvention = p_NamingConvention;
            m_ConventionIndex = p_ConventionIndex;
            object[] objParam = new object[1];
            #region Check Destination Folder
            // m_strTempDest remembers the previous call's destination. When a call names a
            // different destination, f_objdict is cleared so its entries start over for the new
            // folder.
            if (m_strTempDest == null)
            {
                m_strTempDest = p_DestPath;
            }
            if (m_strTempDest != p_DestPath)
            {
                f_objdict.Clear();
                m_strTempDest = p_DestPath;
            } 
            #endregion
            // A new loader is made for every call; GetWriterObj uses it to create the writer
            // instance from the dll.
            TORTEZA.WriterManager.WriterManager objDllLoader = new TORTEZA.WriterManager.WriterManager();
            try
            {
                this.m_objWriterParams = null;
                this.m_objWriterParams = new CreateWriterParams();
                #region PST With Outlook API
                // For this route the factory dll and class come from the writer XML listing,
                // looked up by the export type's name. When no entry matches, both names come back
                // empty.
                if (p_ExportType == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString())
                {
                    GetClassNameFromWriterXMLFile(p_ExportType.ToString(),
                        out p_WriterClassName, out p_WriterDllPath, "");
                    // The dll name is resolved in the folder of the running assembly, so writer
                    // dlls must sit beside it. An empty name from the lookup yields just that
                    // folder plus a backslash.
                    p_WriterDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + p_WriterDllPath;
                    // Picks a PST name that does not exist yet. With source C:\in\box.ost and
                    // destination D:\out it tries D:\out\box.pst, then D:\out\box(1).pst,
                    // D:\out\box(2).pst and so on; counter++ yields the value before incrementing,
                    // so the first suffix is (1).
                    p_PSTFileName = p_DestPath + "\\" + (Path.GetFileNameWithoutExtension(p_SrcPath)) + ".pst";
                    counter = 1;
                    while (File.Exists(p_PSTFileName))
                    {
                        p_PSTFileName = p_DestPath + "\\" + (Path.GetFileNameWithoutExtension(p_SrcPath)) + "(" + counter++ + ").pst";
                    }
                    this.m_objWriterParams.p_strPath = p_PSTFileName;
                    this.m_objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.Create;
                    // 48318382080 bytes is 45 × 1024³. The writer receives it as the size limit of
                    // the PST it creates, and both PST routes use the same value.
                    this.m_objWriterParams.SizeLimit = 48318382080;
                    objParam[0] = this.m_objWriterParams;
                    m_IsWrtResult = GetWriterObj(p_ExportType,
                        p_WriterClassName, p_WriterDllPath, objDllLoader, objParam);
                }
                #endregion
                #region PST API
                else if (p_ExportType == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    // This route skips the XML lookup and uses a fixed dll and factory class. The
                    // dll is resolved beside the running assembly, as on the other routes.
                    p_WriterDllPath = @"PAW.dll";
                    p_WriterClassName = @"PSTWriterFactory";
                    p_WriterDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + p_WriterDllPath;
                    p_PSTFileName = p_DestPath + "\\" + (Path.GetFileNameWithoutExtension(p_SrcPath)) + ".pst";
                    counter = 1;
                    while (File.Exists(p_PSTFileName))
                    {
                        p_PSTFileName = p_DestPath + "\\" + (Path.GetFileNameWithoutExtension(p_SrcPath)) + "(" + counter++ + ").pst";
                    }
                    this.m_objWriterParams.p_strPath = p_PSTFileName;
                    this.m_objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.Create;
                    this.m_objWriterParams.SizeLimit = 48318382080;
                    objParam[0] = this.m_objWriterParams;
                    m_IsWrtResult = GetWriterObj(p_ExportType,
                        p_WriterClassName, p_WriterDllPath, objDllLoader, objParam);
                }
                #endregion
                #region MSG And PDF API
                // MSG and PDF share one writer setup with no size limit set. Per-item file names
                // are chosen later, in ConvertOstToMSG and ConvertOstToPDF.
                if (p_ExportType == RalviLor.Classes.OperationParam.ExportAs.MSG.ToString()
                    || p_ExportType == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    GetClassNameFromWriterXMLFile(p_ExportType, out p_WriterClassName, out p_WriterDllPath, "");
                    p_WriterDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + p_WriterDllPath;

                    // For MSG and PDF the writer is given the destination folder itself, not a
                    // file path.
                    p_PSTFileName = p_DestPath ;
                    this.m_objWriterParams.p_strPath = p_PSTFileName;
                    this.m_objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.Create;
                    objParam[0] = this.m_objWriterParams;
                    m_IsWrtResult = GetWriterObj(p_ExportType,
                        p_WriterClassName, p_WriterDllPath, objDllLoader, objParam);
                }
                #endregion
                // Both flags start false on each call, so only this call's writer counts.
                if (m_IsWrtResult)
                {

                    m_IsWrtObj = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
            // False also results when an exception above is caught and logged.
            return m_IsWrtObj;
        }
        /// <summary>
        /// Asks the loader for an instance of p_WriterFactoryClass from p_WriterDllPath, passing
        /// p_objParams, and stores it in m_IWriterObj as an IWriter. Returns true only when that
        /// instance is non-null and its handlers are attached. A failed load, or a result that is
        /// not an IWriter, throws; the exception is logged here and false is returned.
        /// </summary>
        private bool GetWriterObj(string p_ExportType,
            string p_WriterFactoryClass, string p_WriterDllPath, 
            TORTEZA.WriterManager.WriterManager p_WriterManagerObj, object[] p_objParams)
        {
            bool p_blnResult = false;
            try
            {
                #region PST Writer without Interop
                m_IWriterObj = (IWriter)p_WriterManagerObj.GetWriter(p_WriterDllPath,
                                                                     p_WriterFactoryClass,
                                                                     p_objParams);
                // DiskFullContinue starts true for each new writer. m_IWriterObj_OnExportDriveFull
                // sets it to false only when the user answers No.
                m_IWriterObj.DiskFullContinue = true;

                if (m_IWriterObj != null)
                {
                    // Each handler is removed before it is added, so the same handler is never
                    // attached twice to one writer.
                    m_IWriterObj.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(m_IWriterObj_OnExportDriveFull);
                    m_IWriterObj.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(m_IWriterObj_OnExportDriveFull);
                    
                    m_IWriterObj.OnExportFailure -= new TORTEZA.Writer.ExportFailure(m_IWriterObj_OnExportFailure);
                    m_IWriterObj.OnExportFailure += new TORTEZA.Writer.ExportFailure(m_IWriterObj_OnExportFailure);

                    m_IWriterObj.OnExportSuccess -= new TORTEZA.Writer.ExportSuccess(m_IWriterObj_OnExportSuccess);
                    m_IWriterObj.OnExportSuccess += new TORTEZA.Writer.ExportSuccess(m_IWriterObj_OnExportSuccess);
                    p_blnResult = true;
                }
                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetWriterObj()", ex);
            }
            return p_blnResult;
        }
        /// <summary>
        /// Runs for each item the writer reports as written. It raises the counter for the item's
        /// type and passes that running count, with the item and the current mailbox name, to
        /// DisplayCount. Then it deletes the item's EML temp file if one exists. Types not listed
        /// in the switch are neither counted nor cleaned up. An exception is logged and not passed
        /// back to the writer.
        /// </summary>
        private void m_IWriterObj_OnExportSuccess(ItemInfo p_objItemInfo)
        {
            try
            {
                switch (p_objItemInfo.Type)
                {
                    case ItemType.Appointment:
                         m_CalCount++;
                         m_objItemInfo = p_objItemInfo;
                         m_objBatchOSTManager.DisplayCount(m_CalCount,p_objItemInfo,m_MailBoxName);
                         // The item's EML file is removed only after the writer reports success.
                         // The Exists check lets items without one pass without an exception.
                         if (File.Exists(p_objItemInfo.EmlPath))
                             File.Delete(p_objItemInfo.EmlPath);
                        break;
                    case ItemType.Contact:
                        m_ContCount++;
                        m_objBatchOSTManager.DisplayCount(m_ContCount, p_objItemInfo, m_MailBoxName);
                           if (File.Exists(p_objItemInfo.EmlPath))
                             File.Delete(p_objItemInfo.EmlPath);
                        break;
                    case ItemType.Journal:
                        m_JournalCnt++;
                         m_objBatchOSTManager.DisplayCount(m_JournalCnt, p_objItemInfo, m_MailBoxName);
                         if (File.Exists(p_objItemInfo.EmlPath))
                             File.Delete(p_objItemInfo.EmlPath);
                        break;
                    case ItemType.Mail:
                        m_MailCnt++;
                        m_objBatchOSTManager.DisplayCount(m_MailCnt, p_objItemInfo, m_MailBoxName);
                          if (File.Exists(p_objItemInfo.EmlPath))
                              File.Delete(p_objItemInfo.EmlPath);
                        break;
                    case ItemType.Task:
                        m_TaskCnt++;
                         m_objBatchOSTManager.DisplayCount(m_TaskCnt, p_objItemInfo, m_MailBoxName);
                         if (File.Exists(p_objItemInfo.EmlPath))
                             File.Delete(p_objItemInfo.EmlPath);
                        break;
                    // Distribution lists raise the contact counter, so contacts and lists show as
                    // one combined count.
                    case ItemType.DistList:
                        m_ContCount++;
                        m_objBatchOSTManager.DisplayCount(m_ContCount, p_objItemInfo, m_MailBoxName);
                            if (File.Exists(p_objItemInfo.EmlPath))
                            File.Delete(p_objItemInfo.EmlPath);
                        break;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManger class : m_ObjWriter_OnExportSuccess() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        private void m_IWriterObj_OnExportFailure(ItemInfo p_objItemInfo)
        {
            try
            {
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Called by the writer when the target drive is full. The modal alert blocks until the
        /// user answers. Yes returns with DiskFullContinue still true, leaving the writer to
        /// continue; No clears the flag and asks BatchOSTManager to stop. With no writer set, a No
        /// answer changes nothing.
        /// </summary>
        private void m_IWriterObj_OnExportDriveFull()
        {
            try
            {
                if (SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppName, " Please free up drive space and click YES to continue or NO to cancel process. "
                        , Choice.YESNO, IconType.ERROR) == DialogResult.No)
                {                    
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.DiskFullContinue = false;
                        m_objBatchOSTManager.StopProcess();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManger class : m_ObjWriter_OnExportDriveFull() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        #region ************Methods for Mail Folder and Mailbox items Conversion ************
        /// <summary>
        /// Prepares per-mailbox state before the mailbox's folders and items arrive. It records the
        /// mailbox name, sets m_FinalPath for the export type, chooses a new output folder for EML,
        /// MSG and PDF, and zeroes the per-type counters. The argument must be a Mailbox; any other
        /// type fails the cast, the rest is skipped after logging, and the previous mailbox's state
        /// stays.
        /// </summary>
        public void MailBoxFound(object p_MailBoxInfo, string p_SrcPath, string p_DestPath)
        {
            m_iMailCount = 0;
            string strmethodName = "MailBoxFound";
            try
            {
                if (!Directory.Exists(TempApplicationPath))
                    Directory.CreateDirectory(TempApplicationPath);
                Mailbox p_MailBox = (Mailbox)p_MailBoxInfo;
                m_MailBoxName = p_MailBox.m_strMailboxName;
                string p_strPSTFileName = (Path.GetFileNameWithoutExtension(p_SrcPath));
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    m_iMailCount = 0;
                    try
                    {
                        m_MailBoxName = p_MailBox.m_strMailboxName;
                        // For both PST routes m_FinalPath becomes the destination folder plus the
                        // source file's name with .pst, built directly from the names with no
                        // existence check.
                        m_FinalPath = p_DestPath + '\\' + p_strPSTFileName + ".pst";
                    }
                    catch (Exception e)
                    {
                        m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, e);
                    }
                }
                // For EML, MSG and PDF each mailbox gets its own subfolder under the destination,
                // and m_strFinalPath and m_NewMailBoxName record it for the item handlers. When
                // the destination folder itself does not exist, neither field is updated and the
                // previous mailbox's values remain.
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.EML.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.MSG.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    m_FinalPath = p_DestPath;
                    if (Directory.Exists(m_FinalPath))
                    {
                        int counter = 1;
                        string FolderName = Path.GetFileNameWithoutExtension(p_SrcPath);
                        string dirPathName = m_FinalPath + '\\' + FolderName;
                        // The first choice is the source file's name; when that folder exists, the
                        // loop switches to the mailbox name with a counter. With destination
                        // D:\out, source box.ost and mailbox name Personal, it tries D:\out\box,
                        // then D:\out\Personal(1), D:\out\Personal(2) until one is free.
                        // GetFileNameWithoutExtension drops anything after the last dot in the
                        // mailbox name, and the folder is not created here.
                        if (Directory.Exists(dirPathName))
                        {
                            while (Directory.Exists(dirPathName))
                            {

                                FolderName = Path.GetFileNameWithoutExtension(m_MailBoxName);
                                dirPathName = m_FinalPath + "\\" + FolderName + "(" + counter + ")";
                                counter = counter + 1;
                            }
                        }
                        m_strFinalPath = dirPathName;
                        m_NewMailBoxName = Path.GetFileName(dirPathName);
                    }
                }
                // The counters restart at zero for each mailbox, so DisplayCount shows per-mailbox
                // totals.
                this.m_MailCnt = 0;
                this.m_ContCount = 0;
                this.m_CalCount = 0;
                this.m_TaskCnt = 0;
                this.m_NoteCnt = 0;
                this.m_JournalCnt = 0;
                this.m_DistListCnt = 0;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }
        /// <summary>
        /// Registers one folder with the writer after rewriting its path for the export type. It
        /// first clears the per-folder state (m_iCount and str_Mail) and keeps the folder in
        /// m_Folder. The rewritten path is stored on the same folder object that goes to AddFolder.
        /// PST_WithoutOutlook and EML keep the original path, and with no writer (EML) the folder
        /// is not registered.
        /// </summary>
        public void EveFolderFound(object p_FldrFound)
        {
            string strmethodName = "EveFolderFound";
            try
            {
                m_iCount = 0;
                str_Mail.Clear();
                Folder p_Folder = (Folder)p_FldrFound;
                m_Folder = p_Folder;
                string str = p_Folder.m_folderPath;

                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString())
                {
                    // Drops the leading backslashes and then the first path segment:
                    // \Personal\Inbox\Sub becomes Personal\Inbox\Sub and then \Inbox\Sub. A path
                    // with only one segment has no further backslash, so IndexOf returns -1,
                    // Substring throws, and the folder is logged and not added.
                    string s = str;
                    s = s.TrimStart(new Char[] { '\\' });
                    s = s.Substring(s.IndexOf('\\'));
                    p_Folder.m_folderPath = s;
                }
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.MSG.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {

                    // MSG and PDF replace the first segment with the output folder name chosen in
                    // MailBoxFound. With m_NewMailBoxName box, \Personal\Inbox\Sub becomes
                    // box\Inbox\Sub, matching the subfolder layout under the destination.
                    p_Folder.m_strMailboxName = m_NewMailBoxName;
                    string s = str;
                    s = s.TrimStart(new Char[] { '\\' });
                    s = s.Substring(s.IndexOf('\\'));
                    p_Folder.m_folderPath = m_NewMailBoxName.TrimEnd(new Char[] { '\\' }) + s;
                }
                if (m_IWriterObj != null)
                {
                    m_IWriterObj.AddFolder(p_Folder);

                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }
        /// <summary>
        /// Sends each mail to the converter for the current export type. An unknown type, or a mail
        /// that arrives before GetWriter has set m_objExportAs, is ignored without logging.
        /// </summary>
        public void EveMailFound(object p_MailFound)
        {
            string strmethodName = "EveMailFound";
            try
            {
                Mail p_Mail = (Mail)p_MailFound;
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString())
                {
                    ConvertOstToPst(p_Mail);
                }
                else if(m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    // Each mail on this route waits one second before it is passed on. The route
                    // therefore takes at least a second per mail: 3,600 mails add at least an
                    // hour.
                    System.Threading.Thread.Sleep(1000);
                    ConvertOstToPst(p_Mail);
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.EML.ToString())
                {
                    ConvertOstToEml(p_Mail);
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.MSG.ToString())
                {
                    ConvertOstToMSG(p_Mail);
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    ConvertOstToPDF(p_Mail);
                }
                   
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }
            
        

        /// <summary>
        /// Hands one mail to the PST writer. The target folder is looked up in
        /// BatchOSTManager.m_FolderInfo by the mail's folder ID. When the ID is absent, the writer
        /// receives null for the folder.
        /// </summary>
        public void ConvertOstToPst(object p_MailFound)
        {
            Folder folder = null;
            try
            {
                Mail p_Mail = (Mail)p_MailFound;
                string folderPathInASCIIFormat = p_Mail.m_objMail_ID.m_objFolderID.m_strFolderID;
                if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                {
                    folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                }
                CreateParams objParams = new CreateParams();
                objParams.TempStorageFolderPath = MessageClass.TempPath;
                objParams.objGenericMsgItem = p_Mail;
                if (m_IWriterObj != null)
                {
                    m_IWriterObj.AddItem(folder, objParams);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->ConvertOstToPst", ex);
            }
        }

        /// <summary>
        /// Queues one mail for the PDF writer. It chooses a file name from the naming convention,
        /// maps the mail's source folder to a folder under the mailbox output folder and finds a
        /// free name. It then fills the PDF page and header settings, calls AddItem, and empties
        /// the folder that holds the mail's temp EML file.
        /// </summary>
        public void ConvertOstToPDF(object p_MailFound)
        {
            string strmethodName = "ConvertOstToPDF";
            try
            {
                string strMailFolderPath = null;
                string p_DestPath = null;
                string strMailFileName = null;
                string strMailFilePath = null;
                string destFilePath = null;
                Mail p_Mail = (Mail)p_MailFound;
                string p_EmlFilePath = p_Mail.m_strEMLFilePath;
                m_TempFolderPath = p_Mail.m_strFolderPath;
                Folder folder = null;
                int counter = 1;
                // m_FinalFolderPath holds the previous item's folder. When it differs from this
                // mail's folder, Count goes back to 1, so convention-7 counter names restart in
                // each folder; the first item only initialises the field.
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    this.Count = 1;
                    m_FinalFolderPath = m_TempFolderPath;
                }
                // Sets m_NamingConv, which is then made safe as a file name. If the mail has no
                // subject, m_NamingConv still holds the previous item's name.
                SelectNamingConvention(p_Mail, "Mail");
                strMailFileName = RemoveInvalidCharsFromFileName(m_NamingConv);
                strMailFolderPath = p_Mail.FolderPath;
                p_DestPath = strMailFolderPath;
                // Maps the source folder under the mailbox output folder. With FolderPath
                // \Personal\Inbox\, m_MailBoxName Personal (8 characters) and m_strFinalPath
                // D:\out\box, trimming gives Personal\Inbox\, Substring(8) gives \Inbox\, and the
                // result is D:\out\box\Inbox\. A folder path shorter than the mailbox name makes
                // Substring throw, and the mail is logged and skipped.
                p_DestPath = p_DestPath.TrimStart(new Char[] { '\\' });
                int pos = m_MailBoxName.Length;
                p_DestPath = p_DestPath.Substring(pos);
                p_DestPath = m_strFinalPath + p_DestPath;
                m_iMailCount = m_iMailCount + 1;
                string p_FolderPath = p_Mail.m_objMail_ID.m_objFolderID.m_strFolderID;
                if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(p_FolderPath))
                {
                    folder = m_objBatchOSTManager.m_FolderInfo[p_FolderPath];
                }
                CreateParams objParams = new CreateParams();
                // The file name is appended straight after the folder path with no separator. The
                // folder part must end in a backslash, as the traced FolderPath above does.
                strMailFilePath = p_DestPath + strMailFileName + ".pdf";
                // The suffix counts up until the name is free: "(1)", "(2)" and so on.
                while (File.Exists(strMailFilePath))
                {
                    strMailFilePath = p_DestPath + strMailFileName + "(" + counter + ").pdf";
                    counter = counter + 1;
                    // m_iCount records how many taken names were skipped in the current folder.
                    m_iCount = m_iCount + 1;
                }
                // The chosen name, including any (n) suffix, is the file name the writer receives.
                strMailFileName = Path.GetFileNameWithoutExtension(strMailFilePath);
                // For convention 7 the name goes through CheckIfFilePathIsLong. When the
                // destination folder is longer than 250 characters, the name becomes the next
                // counter for the BRASATRO folder under m_FinalPath; otherwise it comes back
                // unchanged.
                if (m_ConventionIndex == 7)
                {
                    destFilePath = CheckIfFilePathIsLong(p_DestPath, m_FinalPath, strMailFileName);
                    strMailFileName = destFilePath;
                }
                string p_strTempPath = p_EmlFilePath;
                p_strTempPath = System.IO.Path.GetDirectoryName(p_strTempPath);

                TORTEZA.Writer.SysWriterCommon.PDFSettings pdfg = new TORTEZA.Writer.SysWriterCommon.PDFSettings
                {
                    Top_Margin = "2.0",
                    Left_Margin = "2.0",
                    Bottom_Margin = "2.0",
                    Right_Margin = "2.0",
                    Paper_Size = "A4",
                    Paper_Orientation = "Landscape"
                };
                pdfg.MIMEView = true;
                objParams.pdfPageDetails = pdfg;
                objParams.TempStorageFolderPath = MessageClass.TempPath;
                objParams.ShowSubject = true;
                objParams.ShowCC = true;
                objParams.ShowDate = true;
                objParams.ShowImages = true;
                objParams.ShowReceiver = true;
                objParams.ShowAttachment = true;
                objParams.ShowRfcHeaders = true;
                objParams.HtmlContent = p_Mail.Body;
                objParams.DestinationFileNameWithoutExtension = strMailFileName;
                objParams.DestinationFolderPath = p_DestPath;
                objParams.objGenericMsgItem = p_Mail;
                objParams.ShortFolderPath = m_FinalPath;
                objParams.ExportMode = TORTEZA.Writer.Export_Mode.EMLtoMIME;
                if (m_IWriterObj != null)
                {
                    m_IWriterObj.AddItem(folder, objParams);
                }

                // Runs after AddItem has returned. It deletes the files and emptied subfolders
                // below the mail's temp EML folder, but keeps that folder.
                ProcessTempPath(p_strTempPath);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }
        /// <summary>
        /// Writes one mail as an .EML file without any writer. It derives the destination folder
        /// and name the same way as ConvertOstToPDF, and CheckIfFilePathIsLongEML decides whether
        /// the BRASATRO fallback is needed. It then finds a free file name, creates the temp EML if
        /// missing, copies it into place and reports the running per-mailbox count. Disk-full
        /// errors on folder creation or on the copy ask the user, who can retry the whole method or
        /// stop the run.
        /// </summary>
        private void ConvertOstToEml(object p_MailFound)
        {
            string strmethodName = "ConvertOstToEml";
            try
            {
                string strMailFolderPath = null;
                string p_DestPath = null;
                string strMailFileName = null;
                string strMailFilePath = null;
                Mail p_Mail = (Mail)p_MailFound;
                string p_EmlFilePath = p_Mail.m_strEMLFilePath;
                m_TempFolderPath = p_Mail.FolderPath;
                int counter = 1;

                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    this.Count = 1;
                    m_FinalFolderPath = m_TempFolderPath;
                }
                SelectNamingConvention(p_Mail, "Mail");
                strMailFileName = RemoveInvalidCharsFromFileName(m_NamingConv);
                strMailFolderPath = p_Mail.FolderPath;
                p_DestPath = strMailFolderPath;
                p_DestPath = p_DestPath.TrimStart(new Char[] { '\\' });
                int pos =  m_MailBoxName.Length;
                p_DestPath = p_DestPath.Substring(pos);
                p_DestPath = m_strFinalPath + p_DestPath;
                m_iMailCount = m_iMailCount + 1;
                // Receives the destination folder. When that folder is longer than 250 characters,
                // the method sets m_PathChanged and returns a full file path in the BRASATRO
                // folder. Otherwise it returns the folder unchanged, and the path is rebuilt
                // below.
                strMailFilePath = CheckIfFilePathIsLongEML(p_DestPath, m_FinalPath, strMailFileName);
                if (!m_PathChanged)
                {
                    try
                    {
                        // Creates the mapped folder, with any missing parents, before the copy.
                        if (!Directory.Exists(p_DestPath))
                            Directory.CreateDirectory(p_DestPath);
                    }
                    catch (Exception e)
                    {

                        // GetHRForException gives the HRESULT, and its low 16 bits are the Win32
                        // error code. 39 and 112 are the Win32 disk-full codes
                        // ERROR_HANDLE_DISK_FULL and ERROR_DISK_FULL. Other folder-creation errors
                        // are ignored here and, if they matter, fail at the copy.
                        int errorcode = System.Runtime.InteropServices.Marshal.GetHRForException(e) & 0xFFFF;
                        if (errorcode == 39 || errorcode == 112)
                        {
                            if (SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppName, "Drive Full. Please free some space ",
                       SysFramework.Tools.Choice.YESNO, SysFramework.Tools.IconType.ERROR) == System.Windows.Forms.DialogResult.Yes)
                            {
                                // The count is taken back before retrying because the retry raises
                                // it again. A mail retried after Yes is therefore counted once.
                                m_iMailCount = m_iMailCount - 1;
                                ConvertOstToEml(p_MailFound);
                                // The retry has written this mail; this call writes nothing more.
                                return;
                            }
                            else
                            {
                                // After No, the run is told to stop, and this call continues to
                                // the file steps below.
                                m_objBatchOSTManager.StopProcess();
                            }
                        }
                    }
                    // Builds folder\name.EML, trimming a trailing backslash from the folder and
                    // trailing spaces from the name. Folder D:\out\box\Inbox\ and name Hello give
                    // D:\out\box\Inbox\Hello.EML.
                    strMailFilePath = p_DestPath.TrimEnd(new Char[] { '\\' }) + "\\" 
                        + strMailFileName.TrimEnd(new Char[] { ' ' }) + ".EML";
                    // Finds a free name in the same folder: Hello.EML, then Hello(1).EML,
                    // Hello(2).EML and so on.
                    while (File.Exists(strMailFilePath))
                    {
                        strMailFilePath = Path.GetDirectoryName(strMailFilePath) + "\\" + strMailFileName 
                                          + "(" + counter + ").EML";
                        counter = counter + 1;
                    }
                    // The temp EML is generated only when it is not already on disk; the same path
                    // is given as both source and target.
                    if (!File.Exists(p_Mail.m_strEMLFilePath))
                    {
                        MailManipulator p_objMailManipulator = new MailManipulator();
                        p_objMailManipulator.convertEmailItemToEml(ref p_Mail, p_EmlFilePath, p_EmlFilePath);
                    }
                    // GetValidPath makes the path safe to write and short enough, and may move it
                    // into the BRASATRO folder.
                    strMailFilePath = GetValidPath(p_DestPath, strMailFilePath,m_FinalPath);
                }
                else
                {
                    // The BRASATRO path from CheckIfFilePathIsLongEML already names a file, so
                    // only the free-name search and the temp EML step run here.
                    while (File.Exists(strMailFilePath))
                    {
                        strMailFilePath = Path.GetDirectoryName(strMailFilePath) + "\\" + strMailFileName 
                                           + "(" + counter + ").EML";
                        counter = counter + 1;
                    }
                    if (!File.Exists(p_Mail.m_strEMLFilePath))
                    {
                        MailManipulator p_objMailManipulator = new MailManipulator();
                        p_objMailManipulator.convertEmailItemToEml(ref p_Mail, p_EmlFilePath, p_EmlFilePath);
                    }
                }
                try
                {
                    // File.Copy without the overwrite flag fails when the target exists. The
                    // free-name searches above are what keep the target unused.
                    File.Copy(p_EmlFilePath, strMailFilePath);
                    m_emlfileCount = m_emlfileCount + 1;
                }
                catch (Exception e)
                {
                    // The same disk-full check as for folder creation, applied to the copy: only
                    // error codes 39 and 112 prompt the user. Any other copy failure is logged and
                    // the mail is not counted as exported.
                    int errorcode = System.Runtime.InteropServices.Marshal.GetHRForException(e) & 0xFFFF;
                    if (errorcode == 39 || errorcode == 112)
                    {
                        if (SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppName, "Drive Full. Please free some space ",
                   SysFramework.Tools.Choice.YESNO, SysFramework.Tools.IconType.ERROR) == System.Windows.Forms.DialogResult.Yes)
                        {
                            // A Yes answer reruns the whole method for this mail, with the count
                            // taken back first so the rerun counts it once. The outer call then
                            // still reports the count and deletes the temp file.
                            m_iMailCount = m_iMailCount - 1;
                            ConvertOstToEml(p_MailFound);                       
                        }
                        else
                        {
                            m_objBatchOSTManager.StopProcess();
                        }
                    }
                    else
                    {
                        m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName + " :: " + strMailFilePath, e);
                        m_iMailCount = m_iMailCount - 1;
                    }
                }
                // Reports the running total for this mailbox after every mail, whether or not the
                // copy succeeded.
                m_objBatchOSTManager.updateMailsCount(m_iMailCount, m_MailBoxName);

                // The temp EML is removed after every attempt. File.Delete does not throw when the
                // file is already gone.
                File.Delete(p_EmlFilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public static string CheckIfBRASATRORequired(string f_strRootPath)
        {
            return f_strRootPath;
        }
        /// <summary>
        /// Returns one more than the number of files directly in p_FilePath, as a string: a folder
        /// holding 4 files gives "5", and an empty folder gives "1". Subfolders are not counted. A
        /// missing folder throws DirectoryNotFoundException, which is rethrown to the caller.
        /// </summary>
        public static string GetLastCounterFromDestination(string p_FilePath)
        {
            int counter = 0;
            try
            {
                counter = Directory.GetFiles(p_FilePath).Length;
                counter = counter + 1;
            }
            catch (Exception)
            {

                throw;
            }
            return counter.ToString();
        }

        /// <summary>
        /// Used for convention-7 counter names in the MSG and PDF paths. While the destination
        /// folder is 250 characters or shorter, the proposed name comes back unchanged. Above that,
        /// the BRASATRO folder under p_ShortFolderPath is created if missing, and the result is the
        /// next counter for it: with 2 files already in D:\out\BRASATRO the name is "3". The return
        /// value is only a name.
        /// </summary>
        public string CheckIfFilePathIsLong(string p_FilePath,string p_ShortFolderPath, string f_FileNameFrmNmCn)
        {
            string strmethodName = "CheckIfFilePathIsLong";
            try
            {
                if (p_FilePath.Length > 250)
                {
                    // BRASATRO is appended only when the short folder does not already end with
                    // it, so it is never added twice.
                    if (!p_ShortFolderPath.EndsWith("BRASATRO"))
                    {
                        p_ShortFolderPath = p_ShortFolderPath.TrimEnd(new Char[] { '\\' }) + "\\" + "BRASATRO";
                        p_FilePath = p_ShortFolderPath;             
                    }
                    else
                        p_FilePath=p_ShortFolderPath;
                    if(!Directory.Exists(p_FilePath))
                    Directory.CreateDirectory(p_FilePath);
                    if ((p_FilePath.Length + f_FileNameFrmNmCn.Length + 4) > 250)
                    {
                        int a=(p_FilePath.Length + f_FileNameFrmNmCn.Length + 4) - 250;
                        f_FileNameFrmNmCn = f_FileNameFrmNmCn.Substring(0, f_FileNameFrmNmCn.Length - a - 4);
                        
                    }


                        f_FileNameFrmNmCn = GetLastCounterFromDestination(p_FilePath);
                    
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
            return f_FileNameFrmNmCn;
        }

        /// <summary>
        /// Decides whether an EML must go to the BRASATRO folder. It clears m_PathChanged on every
        /// call and sets it only when p_FilePath is longer than 250 characters; ConvertOstToEml
        /// reads the flag right after. In the long case it returns a full .eml path in BRASATRO
        /// under p_ShortFolderPath, with the name shortened to fit. Otherwise it returns p_FilePath
        /// unchanged.
        /// </summary>
        public string CheckIfFilePathIsLongEML(string p_FilePath, string p_ShortFolderPath,string f_FileNameFrmNmCn)
        {
            string strmethodName = "CheckIfFilePathIsLongEML";
            try
            {
                m_PathChanged = false;
                if (p_FilePath.Length > 250)
                {
                    m_PathChanged = true;
                        int a;
                    if (!p_ShortFolderPath.EndsWith("BRASATRO"))
                    {
                        p_ShortFolderPath = p_ShortFolderPath.TrimEnd(new Char[] { '\\' }) + "\\" + "BRASATRO";
                        p_FilePath = p_ShortFolderPath;
                    }
                    else
                        p_FilePath = p_ShortFolderPath;
                    if(!Directory.Exists(p_FilePath))
                    Directory.CreateDirectory(p_FilePath);
                    // Shortens the name so that folder, name and four more characters fit in 250.
                    // For D:\out\BRASATRO (15 characters) and a 240-character name, 15 + 240 + 4 =
                    // 259, so a = 9 and 240 − 9 − 4 = 227 characters remain. With the separator
                    // and .eml, the path is 247 characters.
                    if ((p_FilePath.Length + f_FileNameFrmNmCn.Length + 4) > 250)
                    {
                          a = (p_FilePath.Length + f_FileNameFrmNmCn.Length + 4) - 250;
                        f_FileNameFrmNmCn = f_FileNameFrmNmCn.Substring(0, f_FileNameFrmNmCn.Length - a - 4);
                      
                    }
                    // Unlike the short-path result, this value already names the file. That is why
                    // ConvertOstToEml skips its own path building when m_PathChanged is set.
                    p_FilePath = p_FilePath + "\\" + f_FileNameFrmNmCn + ".eml";

                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
            return (p_FilePath);
        }

        /// <summary>
        /// Queues one mail for the MSG writer, using the same naming, folder-change and destination
        /// rules as ConvertOstToPDF. Here the convention-7 long-path check runs before the
        /// free-name search, so even a counter name gets an (n) suffix when that file exists. After
        /// AddItem it empties the folder of the mail's temp EML.
        /// </summary>
        public void ConvertOstToMSG(object p_MailFound)
        {
            string strmethodName = "ConvertOstToMSG";
            try
            {
                string strMailFolderPath = null;
                string p_DestPath = null;
                string strMailFileName = null;
                string p_MailFilePath = null;
                string destFilePath = null;
                Mail p_Mail = (Mail)p_MailFound;
                string p_EmlFilePath = p_Mail.m_strEMLFilePath;
                m_TempFolderPath = p_Mail.FolderPath;
                Folder folder = null;
                int counter = 1;
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    this.Count = 1;
                    m_FinalFolderPath = m_TempFolderPath;
                }
                SelectNamingConvention(p_Mail, "Mail");
                strMailFileName = RemoveInvalidCharsFromFileName(m_NamingConv);
                strMailFolderPath = p_Mail.FolderPath;
                p_DestPath = strMailFolderPath;
                p_DestPath = p_DestPath.TrimStart(new Char[] { '\\' });
                // Strips the mailbox-name prefix from the folder path and roots the rest at
                // m_strFinalPath; ConvertOstToPDF has a traced example.
                int pos = m_MailBoxName.Length;
                p_DestPath = p_DestPath.Substring(pos);
                p_DestPath = m_strFinalPath + p_DestPath;
                m_iMailCount = m_iMailCount + 1;
                if (m_ConventionIndex == 7)
                {
                    destFilePath = CheckIfFilePathIsLong(p_DestPath, m_FinalPath, strMailFileName);
                    strMailFileName = destFilePath;
                }
                string p_FolderPath = p_Mail.m_objMail_ID.m_objFolderID.m_strFolderID;
                if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(p_FolderPath))
                {
                    folder = m_objBatchOSTManager.m_FolderInfo[p_FolderPath];
                }
                CreateParams objParams = new CreateParams();
                // The collision loop finds a free "(n)" name, and that name is passed to the
                // writer.
                p_MailFilePath = p_DestPath + strMailFileName + ".msg";
                
                while (File.Exists(p_MailFilePath))
                {
                    p_MailFilePath = p_DestPath + strMailFileName + "(" + counter + ").msg";
                    counter = counter + 1;
                }
                objParams.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(p_MailFilePath);
                objParams.DestinationFolderPath = p_DestPath;
                objParams.objGenericMsgItem = p_Mail;
                objParams.ShortFolderPath = m_FinalPath;
                string p_strTempPath = p_Mail.m_strEMLFilePath;
                p_strTempPath = System.IO.Path.GetDirectoryName(p_strTempPath);
                if (m_IWriterObj != null)
                {
                    m_IWriterObj.AddItem(folder, objParams);
                }

                ProcessTempPath(p_strTempPath);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Appointments are exported only on the two PST routes and as PDF; with EML or MSG this
        /// handler does nothing. On the PST routes it passes the item and its folder from
        /// m_FolderInfo straight to the writer. For PDF it maps the appointment's folder into the
        /// mailbox output folder, names the file, queues it and then empties the shared temp
        /// folder.
        /// </summary>
        public void EveCalFound(object p_AppointmentItem)
        {
            string strmethodName = "EveCalFound";
            Folder p_Folder = null;
            string p_MailFileName = null;
            string destFilePath = null;
            // The cast runs outside the try, so an object that is not an AppointmentItem throws to
            // the caller instead of being logged.
            AppointmentItem p_AppointmentItem1 = (AppointmentItem)p_AppointmentItem;
            try
            {
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    string folderPathInASCIIFormat = p_AppointmentItem1.Appointment_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }

                    CreateParams objParams = new CreateParams();
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.objGenericMsgItem =p_AppointmentItem1;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    int pos;
                    // m_FinalFolderPath first serves to detect a folder change for Count. It is
                    // then overwritten below with this item's destination folder, which is what
                    // convention-7 naming reads.
                    m_TempFolderPath = p_AppointmentItem1.FolderPath;
                    if (m_FinalFolderPath == null)
                    {
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    if (m_TempFolderPath != m_FinalFolderPath)
                    {
                        this.Count = 1;
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    string folderPathInASCIIFormat = p_AppointmentItem1.Appointment_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    // Builds the destination folder. With FolderPath \Personal\Calendar,
                    // m_MailBoxName Personal, m_FinalPath D:\out and m_NewMailBoxName box, the
                    // steps give Personal\Calendar, then \Calendar, then D:\out\box\Calendar.
                    // MailBoxFound sets both names from the same folder, so this matches the
                    // m_strFinalPath form that the mail paths use.
                    m_FinalFolderPath = m_FinalFolderPath.TrimStart(new Char[] { '\\' });
                    pos = m_MailBoxName.Length;
                    m_FinalFolderPath = m_FinalFolderPath.Substring(pos);
                    m_FinalFolderPath = m_FinalPath + "\\" + m_NewMailBoxName  + m_FinalFolderPath;
                    if (m_ConventionIndex == 7)
                    {
                        // m_NewConventionIndex is set to either 7 or 0, and the appointment,
                        // journal and task naming reads it. For these items, conventions 1 to 6
                        // therefore fall back to case 0, the subject-only name. Under 7 the name
                        // is the file count of the destination folder plus one, and the long-path
                        // check may then swap it for a BRASATRO counter.
                        m_NewConventionIndex = m_ConventionIndex;
                        SelectNamingConvention(p_AppointmentItem1, "Appointment");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv);
                        destFilePath = CheckIfFilePathIsLong(m_FinalFolderPath, m_FinalPath, p_MailFileName);
                        p_MailFileName = destFilePath;
                    }
                    else
                    {
                        m_NewConventionIndex = 0;
                        SelectNamingConvention(p_AppointmentItem1, "Appointment");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv); 
                    }
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.ShowSubject = true;
                    objParams.ShowCC = true;
                    objParams.ShowDate = true;
                    objParams.ShowImages = true;
                    objParams.ShowReceiver = true;
                    objParams.ShowAttachment = true;
                    objParams.ShowRfcHeaders = true;
                    objParams.HtmlContent = p_AppointmentItem1.Body;
                    objParams.DestinationFileNameWithoutExtension = p_MailFileName;
                    objParams.DestinationFolderPath = m_FinalFolderPath;
                    objParams.objGenericMsgItem = p_AppointmentItem1;
                    objParams.ShortFolderPath = m_FinalPath;
                    // For appointments the temp path is MessageClass.TempPath itself, so the
                    // contents of the whole shared temp folder are cleared after each appointment.
                    string p_strTempPath = objParams.TempStorageFolderPath;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);

                    }
                    ProcessTempPath(p_strTempPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Contacts are exported only on the two PST routes and as PDF. For PDF the file name is
        /// the FileAs value, unless convention 7 is chosen; then SelectNamingConvention gives a
        /// counter for the destination folder. Unlike the appointment handler, this one clears no
        /// temp folder afterwards.
        /// </summary>
        public void EveContFound(object p_ContactItem)
        {
            string strmethodName = "EveContFound";
            Folder p_Folder = null;
            // The cast runs outside the try, so an object of the wrong type throws to the caller.
            ContactItem p_ContactItems = (ContactItem)p_ContactItem;
            string p_MailFileName = null;
            string destFilePath = null;
            try
            {
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    string folderPathInASCIIFormat = p_ContactItems.Contact_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.objGenericMsgItem = p_ContactItems;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    int pos;
                    m_TempFolderPath = p_ContactItems.FoldePath;
                    if (m_FinalFolderPath == null)
                    {
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    if (m_TempFolderPath != m_FinalFolderPath)
                    {
                        this.Count = 1;
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    string folderPathInASCIIFormat = p_ContactItems.Contact_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    
                   
                     m_FinalFolderPath = m_FinalFolderPath.TrimStart(new Char[] { '\\' });
                     pos = m_MailBoxName.Length;
                     m_FinalFolderPath = m_FinalFolderPath.Substring(pos);
                     m_FinalFolderPath = m_FinalPath + "\\" + m_NewMailBoxName + m_FinalFolderPath;
                     
                    if (m_ConventionIndex == 7)
                    {
                        // The Contact case of SelectNamingConvention reads m_ConventionIndex, not
                        // m_NewConventionIndex, so here it always takes its case 7 branch,
                        // provided the contact has a subject.
                        SelectNamingConvention(p_ContactItems, "Contact");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv); 
                    }
                    else
                    {
                        // FileAs is used as given, with characters that are not allowed in file
                        // names turned into underscores.
                        p_MailFileName = p_ContactItems.FileAs;
                        p_MailFileName = RemoveSpecialChars(p_MailFileName);
                    }
                    // For the counter name, a destination folder over 250 characters switches the
                    // name to the next counter of the BRASATRO folder.
                    if (m_ConventionIndex == 7)
                    {
                        destFilePath = CheckIfFilePathIsLong(m_FinalFolderPath, m_FinalPath, p_MailFileName);
                        p_MailFileName = destFilePath;
                    }
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.ShowSubject = true;
                    objParams.ShowCC = true;
                    objParams.ShowDate = true;
                    objParams.ShowImages = true;
                    objParams.ShowReceiver = true;
                    objParams.ShowAttachment = true;
                    objParams.ShowRfcHeaders = true;
                    objParams.HtmlContent = p_ContactItems.Body;
                    objParams.DestinationFileNameWithoutExtension = p_MailFileName;
                    objParams.ShortFolderPath = m_FinalPath;
                    objParams.DestinationFolderPath = m_FinalFolderPath;
                    objParams.objGenericMsgItem = p_ContactItems;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Journals follow the appointment handler: they are exported only on the two PST routes
        /// and as PDF. The differences are that the PDF destination is rooted at m_strFinalPath and
        /// no temp folder is cleared.
        /// </summary>
        public void EveJrnlFound(object p_JrnlItem)
        {
            string strmethodName = "EveJrnlFound";
            Folder p_Folder = null;
            string p_MailFileName = null;
            string destFilePath = null;
            JournalItem p_JournalItem = (JournalItem)p_JrnlItem;
            try
            {
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    string folderPathInASCIIFormat = p_JournalItem.Journal_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.objGenericMsgItem = p_JournalItem;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    int pos;
                    m_TempFolderPath = p_JournalItem.FolderPath;
                    if (m_FinalFolderPath == null)
                    {
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    if (m_TempFolderPath != m_FinalFolderPath)
                    {
                        this.Count = 1;
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    string folderPathInASCIIFormat = p_JournalItem.Journal_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    m_FinalFolderPath = m_FinalFolderPath.TrimStart(new Char[] { '\\' });
                    pos = m_MailBoxName.Length;
                    m_FinalFolderPath = m_FinalFolderPath.Substring(pos);
                    // m_strFinalPath is m_FinalPath\m_NewMailBoxName from MailBoxFound, so this
                    // gives the same folder that the appointment and contact handlers build.
                    m_FinalFolderPath = m_strFinalPath + m_FinalFolderPath;
                    // Both branches call the same naming method and differ only in the index they
                    // set: 7 gives the counter name, 0 the subject-only name.
                    if (m_ConventionIndex == 7)
                    {
                        m_NewConventionIndex = m_ConventionIndex;
                        SelectNamingConvention(p_JournalItem, "Journal");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv); 
                    }
                    else
                    {
                        m_NewConventionIndex = 0;
                        SelectNamingConvention(p_JournalItem, "Journal");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv); 
                    }
                    if (m_ConventionIndex == 7)
                    {
                        destFilePath = CheckIfFilePathIsLong(m_FinalFolderPath, m_FinalPath, p_MailFileName);
                        p_MailFileName = destFilePath;
                    }
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.ShowSubject = true;
                    objParams.ShowCC = true;
                    objParams.ShowDate = true;
                    objParams.ShowImages = true;
                    objParams.ShowReceiver = true;
                    objParams.ShowAttachment = true;
                    objParams.ShowRfcHeaders = true;
                    objParams.HtmlContent = p_JournalItem.Body;
                    objParams.DestinationFileNameWithoutExtension = p_MailFileName;
                    objParams.DestinationFolderPath = m_FinalFolderPath;
                    objParams.ShortFolderPath = m_FinalPath;
                    objParams.objGenericMsgItem = p_JournalItem;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Tasks follow the journal handler: the PST routes pass the item to the writer, and PDF
        /// maps the folder, names the file through m_NewConventionIndex and queues it. The one
        /// difference is ShortFolderPath, which here points at the BRASATRO folder under
        /// m_FinalPath instead of at m_FinalPath.
        /// </summary>
        public void EveTaskFound(object p_TaskItem)
        {
            string strmethodName = "EveTaskFound";
            Folder p_Folder = null;
            string p_MailFileName = null;
            string destFilePath = null;
            TaskItem p_TaskItem1 = (TaskItem)p_TaskItem;
            try
            {
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    string folderPathInASCIIFormat = p_TaskItem1.Task_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.objGenericMsgItem = p_TaskItem1;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
                else if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PDF.ToString())
                {
                    int pos;
                    m_TempFolderPath = p_TaskItem1.FolderPath;
                    if (m_FinalFolderPath == null)
                    {
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    if (m_TempFolderPath != m_FinalFolderPath)
                    {
                        this.Count = 1;
                        m_FinalFolderPath = m_TempFolderPath;
                    }
                    string folderPathInASCIIFormat = p_TaskItem1.Task_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    m_FinalFolderPath = m_FinalFolderPath.TrimStart(new Char[] { '\\' });
                    pos = m_MailBoxName.Length;
                    m_FinalFolderPath = m_FinalFolderPath.Substring(pos);
                    m_FinalFolderPath = m_strFinalPath + m_FinalFolderPath;
                    if (m_ConventionIndex == 7)
                    {
                        m_NewConventionIndex = m_ConventionIndex;
                        SelectNamingConvention(p_TaskItem1, "Task");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv); 
                    }
                    else
                    {
                        m_NewConventionIndex = 0;
                        SelectNamingConvention(p_TaskItem1, "Task");
                        p_MailFileName = RemoveSpecialChars(m_NamingConv); 
                    }
                    if (m_ConventionIndex == 7)
                    {

                        destFilePath = CheckIfFilePathIsLong(m_FinalFolderPath, m_FinalPath, p_MailFileName);
                        p_MailFileName = destFilePath;
                    }
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.ShowSubject = true;
                    objParams.ShowCC = true;
                    objParams.ShowDate = true;
                    objParams.ShowImages = true;
                    objParams.ShowReceiver = true;
                    objParams.ShowAttachment = true;
                    objParams.ShowRfcHeaders = true;
                    objParams.HtmlContent = p_TaskItem1.Body;
                    objParams.DestinationFileNameWithoutExtension = p_MailFileName;
                    objParams.DestinationFolderPath = m_FinalFolderPath;
                    objParams.ShortFolderPath = m_FinalPath + "\\" + "BRASATRO";
                    objParams.objGenericMsgItem = p_TaskItem1;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Distribution lists are exported only to PST; for every other export type this handler
        /// does nothing. The cast runs outside the try, so an object of the wrong type throws to
        /// the caller.
        /// </summary>
        public void EveDistListItemFound(object p_objDistList)
        {
            string strmethodName = "EveDistListItemFound";
            Folder p_Folder = null;
            DistListItem p_DistListItem = (DistListItem)p_objDistList;
            try
            {
                if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithOutlook.ToString()
                    || m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.PST_WithoutOutlook.ToString())
                {
                    string folderPathInASCIIFormat = p_DistListItem.DistList_ID.m_objFolderID.m_strFolderID;
                    if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(folderPathInASCIIFormat))
                    {
                        p_Folder = m_objBatchOSTManager.m_FolderInfo[folderPathInASCIIFormat];
                    }
                    CreateParams objParams = new CreateParams();
                    objParams.TempStorageFolderPath = MessageClass.TempPath;
                    objParams.objGenericMsgItem = p_DistListItem;
                    if (m_IWriterObj != null)
                    {
                        m_IWriterObj.AddItem(p_Folder, objParams);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }
        #endregion ************Methods for Mail Folder and Mailbox items Conversion  Ends Here************

        #region *******Method to select naming convention ***********
        /// <summary>
        /// Builds a base file name into m_NamingConv from an item's subject, sender name and
        /// received date. p_NamingConvention names the item kind. The item must be exactly that
        /// type and have a non-null subject; otherwise m_NamingConv keeps its previous value. Mail
        /// and Contact choose the pattern by m_ConventionIndex; Appointment, Journal and Task
        /// choose it by m_NewConventionIndex. The result is not sanitised here; callers replace
        /// invalid characters afterwards.
        /// </summary>
        public void SelectNamingConvention(object p_MailType, string p_NamingConvention)
        {
            string strmethodName = "SelectNamingConvention";
            try
            {
                switch (p_NamingConvention)
                {

                    case "Mail":
                        // The GetType equality test means a subclass of Mail does not match this
                        // case.
                        if (p_MailType.GetType() == typeof(Mail))
                        {
                            if (((Mail)p_MailType).Subject != null)
                            {
                                // Date parts are not zero-padded. Day 5 and month 3 give 5 and 3,
                                // so convention 1 with subject Report gives Report_5_3_ followed
                                // by the year.
                                string day = ((Mail)p_MailType).ReceivedDateTime.Day.ToString();
                                string month = ((Mail)p_MailType).ReceivedDateTime.Month.ToString();
                                string year = ((Mail)p_MailType).ReceivedDateTime.Year.ToString();
                                string hour = ((Mail)p_MailType).ReceivedDateTime.Hour.ToString();
                                string min = ((Mail)p_MailType).ReceivedDateTime.Minute.ToString();
                                string sec = ((Mail)p_MailType).ReceivedDateTime.Second.ToString();
                                // m_NamingConv starts as the subject and m_NamingConv1 as the
                                // sender, so the empty-string checks below test which of the two
                                // is missing. An empty subject is checked first.
                                m_NamingConv = ((Mail)p_MailType).Subject;
                                m_NamingConv1 = ((Mail)p_MailType).SenderName;
                                switch (m_ConventionIndex)
                                {
                                    // The subject alone, or NO SUBJECT when it is empty.
                                    case 0:
                                        m_NamingConv = ((Mail)p_MailType).Subject;
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = "NO SUBJECT";
                                        }
                                        break;
                                    // Subject followed by day_month_year; with no subject, only
                                    // the date.
                                    case 1:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((Mail)p_MailType).Subject + "_" + day + "_" + month + "_" + year;
                                        } break;
                                    // Sender_Subject_year_month_day. An empty subject gives
                                    // Sender_year_month_day, and an empty sender gives
                                    // Subject_year_month_day.
                                    case 2:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = ((Mail)p_MailType).SenderName + "_" + year + "_" + month + "_" + day;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = ((Mail)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((Mail)p_MailType).SenderName + "_" + ((Mail)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        break;
                                    // The date comes first as day_month_year, then the sender and
                                    // subject, dropping whichever is empty.
                                    case 3:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((Mail)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((Mail)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((Mail)p_MailType).SenderName + "_" + ((Mail)p_MailType).Subject;
                                        }
                                        break;
                                    case 4:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((Mail)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((Mail)p_MailType).SenderName + "_" + ((Mail)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((Mail)p_MailType).SenderName + "_" + ((Mail)p_MailType).Subject;
                                        }
                                        break;

                                    // month_day_year comes first; when both are present, the
                                    // subject comes before the sender.
                                    case 5:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((Mail)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((Mail)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((Mail)p_MailType).Subject + "_" + ((Mail)p_MailType).SenderName;
                                        }
                                        break;
                                    // year_month_day, followed by the subject when there is one.
                                    case 6:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((Mail)p_MailType).Subject;
                                        }
                                        break;
                                    // Count++ returns the value before incrementing: with Count at
                                    // 1 the name is "1" and Count becomes 2. The mail handlers set
                                    // Count back to 1 when they see a new folder.
                                    case 7:
                                        m_NamingConv = (Count++).ToString();
                                        break;
                                    // Any other index gives No Subject, spelled differently from
                                    // the NO SUBJECT of case 0.
                                    default:
                                        m_NamingConv = "No Subject";
                                        break;
                                }

                            }
                        }
                        break;
                    // Same patterns as Mail, but using ReceivedTime and switching on
                    // m_NewConventionIndex, which the callers set only to 0 or 7.
                    case "Appointment":
                        if (p_MailType.GetType() == typeof(AppointmentItem))
                        {
                            if (((AppointmentItem)p_MailType).Subject != null)
                            {
                                string day = ((AppointmentItem)p_MailType).ReceivedTime.Day.ToString();
                                string month = ((AppointmentItem)p_MailType).ReceivedTime.Month.ToString();
                                string year = ((AppointmentItem)p_MailType).ReceivedTime.Year.ToString();
                                string hour = ((AppointmentItem)p_MailType).ReceivedTime.Hour.ToString();
                                string min = ((AppointmentItem)p_MailType).ReceivedTime.Minute.ToString();
                                string sec = ((AppointmentItem)p_MailType).ReceivedTime.Second.ToString();
                                m_NamingConv = ((AppointmentItem)p_MailType).Subject;
                                m_NamingConv1 = ((AppointmentItem)p_MailType).SenderName;
                                switch (m_NewConventionIndex)
                                {
                                    case 0:
                                        m_NamingConv = ((AppointmentItem)p_MailType).Subject;
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = "NO SUBJECT";
                                        }
                                        break;
                                    case 1:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((AppointmentItem)p_MailType).Subject + "_" + day + "_" + month + "_" + year;
                                        } break;
                                    case 2:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = ((AppointmentItem)p_MailType).SenderName + "_" + year + "_" + month + "_" + day;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = ((AppointmentItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((AppointmentItem)p_MailType).SenderName + "_" + ((AppointmentItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        break;
                                    case 3:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((AppointmentItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((AppointmentItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((AppointmentItem)p_MailType).SenderName + "_" + ((AppointmentItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 4:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((AppointmentItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((AppointmentItem)p_MailType).SenderName + "_" + ((AppointmentItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((AppointmentItem)p_MailType).SenderName + "_" + ((AppointmentItem)p_MailType).Subject;
                                        }
                                        break;

                                    case 5:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((AppointmentItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((AppointmentItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((AppointmentItem)p_MailType).Subject + "_" + ((AppointmentItem)p_MailType).SenderName;
                                        }
                                        break;
                                    case 6:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((AppointmentItem)p_MailType).Subject;
                                        }
                                        break;
                                    // The counter is the number of files already in
                                    // m_FinalFolderPath plus one; the calling handler has just set
                                    // that field to the destination folder. When that folder does
                                    // not exist yet, the exception is caught below, and
                                    // m_NamingConv keeps its previous value.
                                    case 7:
                                        string p_LastCountPSTName;
                                        p_LastCountPSTName = GetLastCounterFromDestination(m_FinalFolderPath);
                                        m_NamingConv = p_LastCountPSTName;
                                        break;
                                    default:
                                        m_NamingConv = "No Subject";
                                        break;
                                }
                            }
                        }
                        break;
                    // Same patterns and index as the Appointment case, read from the journal item.
                    case "Journal":
                        if (p_MailType.GetType() == typeof(JournalItem))
                        {
                            if (((JournalItem)p_MailType).Subject != null)
                            {
                                string day = ((JournalItem)p_MailType).ReceivedTime.Day.ToString();
                                string month = ((JournalItem)p_MailType).ReceivedTime.Month.ToString();
                                string year = ((JournalItem)p_MailType).ReceivedTime.Year.ToString();
                                string hour = ((JournalItem)p_MailType).ReceivedTime.Hour.ToString();
                                string min = ((JournalItem)p_MailType).ReceivedTime.Minute.ToString();
                                string sec = ((JournalItem)p_MailType).ReceivedTime.Second.ToString();
                                m_NamingConv = ((JournalItem)p_MailType).Subject;
                                m_NamingConv1 = ((JournalItem)p_MailType).SenderName;
                                switch (m_NewConventionIndex)
                                {
                                    case 0:
                                        m_NamingConv = ((JournalItem)p_MailType).Subject;
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = "NO SUBJECT";
                                        }
                                        break;
                                    case 1:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((JournalItem)p_MailType).Subject + "_" + day + "_" + month + "_" + year;
                                        } break;
                                    case 2:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = ((JournalItem)p_MailType).SenderName + "_" + year + "_" + month + "_" + day;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = ((JournalItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((JournalItem)p_MailType).SenderName + "_" + ((JournalItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        break;
                                    case 3:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((JournalItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((JournalItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((JournalItem)p_MailType).SenderName + "_" + ((JournalItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 4:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((JournalItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((JournalItem)p_MailType).SenderName + "_" + ((JournalItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((JournalItem)p_MailType).SenderName + "_" + ((JournalItem)p_MailType).Subject;
                                        }
                                        break;

                                    case 5:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((JournalItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((JournalItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((JournalItem)p_MailType).Subject + "_" + ((JournalItem)p_MailType).SenderName;
                                        }
                                        break;
                                    case 6:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((JournalItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 7:
                                        string p_LastCountPSTName;
                                        p_LastCountPSTName = GetLastCounterFromDestination(m_FinalFolderPath);
                                        m_NamingConv = p_LastCountPSTName;
                                        break;
                                    default:
                                        m_NamingConv = "No Subject";
                                        break;
                                }
                            }
                        }
                        break;
                    // Same patterns and index as the Appointment case, read from the task item.
                    case "Task":
                        if (p_MailType.GetType() == typeof(TaskItem))
                        {
                            if (((TaskItem)p_MailType).Subject != null)
                            {
                                string day = ((TaskItem)p_MailType).ReceivedTime.Day.ToString();
                                string month = ((TaskItem)p_MailType).ReceivedTime.Month.ToString();
                                string year = ((TaskItem)p_MailType).ReceivedTime.Year.ToString();
                                string hour = ((TaskItem)p_MailType).ReceivedTime.Hour.ToString();
                                string min = ((TaskItem)p_MailType).ReceivedTime.Minute.ToString();
                                string sec = ((TaskItem)p_MailType).ReceivedTime.Second.ToString();
                                m_NamingConv = ((TaskItem)p_MailType).Subject;
                                m_NamingConv1 = ((TaskItem)p_MailType).SenderName;
                                switch (m_NewConventionIndex)
                                {
                                    case 0:
                                        m_NamingConv = ((TaskItem)p_MailType).Subject;
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = "NO SUBJECT";
                                        }
                                        break;
                                    case 1:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((TaskItem)p_MailType).Subject + "_" + day + "_" + month + "_" + year;
                                        } break;
                                    case 2:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = ((TaskItem)p_MailType).SenderName + "_" + year + "_" + month + "_" + day;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = ((TaskItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((TaskItem)p_MailType).SenderName + "_" + ((TaskItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        break;
                                    case 3:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((TaskItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((TaskItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((TaskItem)p_MailType).SenderName + "_" + ((TaskItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 4:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((TaskItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((TaskItem)p_MailType).SenderName + "_" + ((TaskItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((TaskItem)p_MailType).SenderName + "_" + ((TaskItem)p_MailType).Subject;
                                        }
                                        break;

                                    case 5:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((TaskItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((TaskItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((TaskItem)p_MailType).Subject + "_" + ((TaskItem)p_MailType).SenderName;
                                        }
                                        break;
                                    case 6:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((TaskItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 7:
                                        string p_LastCountPSTName;
                                        p_LastCountPSTName = GetLastCounterFromDestination(m_FinalFolderPath);
                                        m_NamingConv = p_LastCountPSTName;
                                        break;
                                    default:
                                        m_NamingConv = "No Subject";
                                        break;
                                }
                            }
                        }
                        break;
                    // Same patterns, but switching on m_ConventionIndex; its only caller reaches
                    // it with that index at 7.
                    case "Contact":
                        if (p_MailType.GetType() == typeof(ContactItem))
                        {
                            if (((ContactItem)p_MailType).Subject != null)
                            {
                                string day = ((ContactItem)p_MailType).ReceivedTime.Day.ToString();
                                string month = ((ContactItem)p_MailType).ReceivedTime.Month.ToString();
                                string year = ((ContactItem)p_MailType).ReceivedTime.Year.ToString();
                                string hour = ((ContactItem)p_MailType).ReceivedTime.Hour.ToString();
                                string min = ((ContactItem)p_MailType).ReceivedTime.Minute.ToString();
                                string sec = ((ContactItem)p_MailType).ReceivedTime.Second.ToString();
                                m_NamingConv = ((ContactItem)p_MailType).Subject;
                                m_NamingConv1 = ((ContactItem)p_MailType).SenderName;
                                switch (m_ConventionIndex)
                                {
                                    case 0:
                                        m_NamingConv = ((ContactItem)p_MailType).Subject;
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = "NO SUBJECT";
                                        }
                                        break;
                                    case 1:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((ContactItem)p_MailType).Subject + "_" + day + "_" + month + "_" + year;
                                        } break;
                                    case 2:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = ((ContactItem)p_MailType).SenderName + "_" + year + "_" + month + "_" + day;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = ((ContactItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = ((ContactItem)p_MailType).SenderName + "_" + ((ContactItem)p_MailType).Subject + "_" + year + "_" + month + "_" + day;
                                        }
                                        break;
                                    case 3:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((ContactItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((ContactItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = day + "_" + month + "_" + year + "_" + ((ContactItem)p_MailType).SenderName + "_" + ((ContactItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 4:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((ContactItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((ContactItem)p_MailType).SenderName + "_" + ((ContactItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((ContactItem)p_MailType).SenderName + "_" + ((ContactItem)p_MailType).Subject;
                                        }
                                        break;

                                    case 5:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((ContactItem)p_MailType).SenderName;
                                        }
                                        else if (m_NamingConv1 == "")
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((ContactItem)p_MailType).Subject;
                                        }
                                        else
                                        {
                                            m_NamingConv = month + "_" + day + "_" + year + "_" + ((ContactItem)p_MailType).Subject + "_" + ((ContactItem)p_MailType).SenderName;
                                        }
                                        break;
                                    case 6:
                                        if (m_NamingConv == "")
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day;
                                        }
                                        else
                                        {
                                            m_NamingConv = year + "_" + month + "_" + day + "_" + ((ContactItem)p_MailType).Subject;
                                        }
                                        break;
                                    case 7:
                                        string p_LastCountPSTName;
                                        p_LastCountPSTName = GetLastCounterFromDestination(m_FinalFolderPath);
                                        m_NamingConv = p_LastCountPSTName;
                                        break;
                                    default:
                                        m_NamingConv = "No Subject";
                                        break;
                                }
                            }
                        }
                        break;
                    // Any other kind name leaves m_NamingConv unchanged.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }
        #endregion ******* Method to select naming convention Ends Here***********

        /// <summary>
        /// The characters that are invalid in a file name, and the backslash that separates these
        /// paths, are replaced with "_".
        /// </summary>
        public string RemoveSpecialChars(string str)
        {
            string strmethodName = "RemoveSpecialChars";
            try
            {
                char[] invalids = Path.GetInvalidFileNameChars();

                foreach (char invalid in invalids)
                {
                    str = str.Replace(invalid, '_');
                }
                str = str.Replace('\\', '_');
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
            // A null input makes Replace throw; the error is logged and null is returned.
            return str;
        }

        /// <summary>
        /// Empties a temp folder tree from the bottom up. It recurses into each subfolder, deletes
        /// that subfolder once it holds no files or folders, and then deletes the files at the
        /// current level; the folder passed in is kept. For temp\a\b\x.tmp, the call for b deletes
        /// x.tmp, the call for a then removes the empty b, and the top call removes a. The first
        /// failure, such as a file in use, ends the whole pass: it is logged and the rest stays on
        /// disk.
        /// </summary>
        public void ProcessTempPath(string p_strTempPath)
        {
            string strmethodName = "ProcessTempPath";
            try
            {
                DirectoryInfo directory = new DirectoryInfo(p_strTempPath);
                DirectoryInfo[] subDirectories = directory.GetDirectories();
                foreach (DirectoryInfo subDirectory in subDirectories)
                {
                    string strsubDirectory = subDirectory.FullName;
                    if (Directory.Exists(strsubDirectory))
                    {
                        ProcessTempPath(strsubDirectory);
                    }
                    if (File.Exists(strsubDirectory))
                    {
                        FileInfo[] fls = subDirectory.GetFiles();
                        foreach (FileInfo info in fls)
                        {
                            info.Delete();
                        }
                    }

                    if (Directory.GetFiles(strsubDirectory).Length == 0 && Directory.GetDirectories(strsubDirectory).Length == 0)
                    {
                        subDirectory.Delete();
                    }
                }
                FileInfo[] files = directory.GetFiles();
                foreach (FileInfo file in files)
                {
                    file.Delete();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strmethodName, ex);
            }
        }

        /// <summary>
        /// Shortens an EML path in two steps. A file name longer than 260 characters is cut to 260
        /// and given a free name in its own folder. When p_Path's length minus the name (without
        /// extension) is over 248, the file goes instead to p_DestPath\BRASATRO, created if
        /// missing, under a free name. A result over 248 characters is passed to ProcessFinalPath;
        /// if neither step applied, p_Path comes back unchanged. Exceptions inside the try are
        /// swallowed without logging.
        /// </summary>
        public string ProcessLongPath(string p_Path,string p_DestPath)
        {
            int iCount = 1;
            string EMLFilePath = null;
            string fileName = null;
            string srcDir = null;
            string srcFile = null;
            string p_NewMailPath = null;
            try
            {
                EMLFilePath = p_Path;
                p_NewMailPath = p_DestPath;
                fileName = Path.GetFileNameWithoutExtension(EMLFilePath);
                if (fileName.Length > 260)
                {
                    iCount = 1;
                    srcDir = Path.GetDirectoryName(EMLFilePath);
                    fileName = fileName.Substring(0, 260);
                    srcFile = srcDir + "\\" + fileName + ".EML";
                    while (File.Exists(srcFile))
                    {
                        srcFile = srcDir + "\\" + fileName + "(" + iCount++ + ").EML";
                        
                    }
                }
                // For a 300-character p_Path whose name is Hello, 300 − 5 = 295, which is over
                // 248. The result is p_DestPath\BRASATRO\Hello.EML, or Hello(1).EML and so on if
                // that name is taken.
                if (p_Path.Length - fileName.Length > 248)
                {
                    iCount = 1;
                    p_NewMailPath = p_NewMailPath + "\\" + "BRASATRO";
                    if (!Directory.Exists(p_NewMailPath))
                        Directory.CreateDirectory(p_NewMailPath);
                    srcFile = p_NewMailPath + "\\" + fileName + ".EML";
                    while (File.Exists(srcFile))
                    {
                        srcFile = p_NewMailPath + "\\" + fileName + "(" + iCount++ + ").EML";
                    }
                }
            }
            catch (Exception)
            {
            }
            if (!String.IsNullOrEmpty(srcFile))
            {
                int lengthOfPath = srcFile.Length;
                if (lengthOfPath > 248)
                {
                    srcFile = ProcessFinalPath(srcFile,p_NewMailPath);
                    return (srcFile);
                }
                else
                    return (srcFile);
            }
            else
            {
                srcFile = p_Path;
                return (srcFile);
            }
        }
        // Method for 256 exception
        public string ProcessFinalPath(string p_FinalPath,string p_DestPath)
        {
            string EMLFilePath = p_FinalPath;
            try
            {
                string fileName = Path.GetFileName(EMLFilePath);
                string processPath = p_DestPath;
                int length = fileName.Length;
                int lenTotal = EMLFilePath.Length;
                lenTotal = lenTotal - 248;
                int MailfileName = length - lenTotal;
                fileName = fileName.Substring(0, MailfileName);
                EMLFilePath = processPath + "\\" + fileName + ".EML";
                int lengthOfPath = EMLFilePath.Length;
            }
            catch (Exception)
            {
            }
            return (EMLFilePath);
        }

        /// <summary>
        // For Counter file name 
        // </summary>
        public string GetValidPath(string DestinationFolderPath, string DestinationFilePath, string ShortFolderPath)
        {
            string strExtension = string.Empty;
            string strMailFileName = string.Empty;
            string strMailFilePath = string.Empty;
            string strMailName = string.Empty;
            string p_FinalPath = string.Empty;
            int counter = 0;
            DestinationFilePath = RemoveInvalidCharsFromFilePath(DestinationFilePath);
            // Callers pass paths ending in .EML, so the last dot starts the extension. A path with
            // no dot or no backslash makes Substring throw, and with no try block here the
            // exception reaches the caller.
            strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf("."));
            strMailFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
            p_FinalPath = DestinationFilePath.Substring(0, (DestinationFilePath.LastIndexOf("\\")));
            strMailName = strMailFileName.Substring(0, (strMailFileName.LastIndexOf('.'))).Trim();
            // Leading and trailing dots are removed after the spaces: " Hello. " becomes Hello.
            strMailName = strMailName.Trim(new Char[] { '.' });
            strMailName = RemoveInvalidCharsFromFileName(strMailName);
            strMailFilePath = p_FinalPath + "\\" + strMailName + strExtension;
            if (CheckIfFolderIsPresent(strMailFilePath))
            {
                bool blnResult = IsLongFilePath(strMailFilePath);
                if (blnResult)
                {

                    // GetShortFilePath keeps the folder and cuts the name, so a folder that is
                    // itself too long still leaves a long path, which the next check catches.
                    strMailFilePath = GetShortFilePath(p_FinalPath, strMailName, strExtension);
                    if (IsLongFilePath(strMailFilePath))
                    {
                        if (!string.IsNullOrEmpty(ShortFolderPath))
                        {
                            // For EML with convention 7, the name becomes the file count of the
                            // BRASATRO folder plus one: with 9 files there, it is 10.EML. Other
                            // cases keep the sanitised name inside that folder.
                            if (m_objExportAs == RalviLor.Classes.OperationParam.ExportAs.EML.ToString() && m_ConventionIndex == 7)
                            {
                                strMailFilePath = m_FinalPath + "\\BRASATRO" ;
                                if (!Directory.Exists(strMailFilePath))
                                    Directory.CreateDirectory(strMailFilePath);

                                counter = Directory.GetFiles(strMailFilePath).Length;
                                counter++;
                                strMailFilePath = m_FinalPath + "\\BRASATRO\\" + counter + strExtension;
                                DestinationFolderPath = strMailFilePath;
                            }
                            else
                            {
                                if (!Directory.Exists(m_FinalPath + "\\BRASATRO"))
                                    Directory.CreateDirectory(m_FinalPath + "\\BRASATRO");
                                strMailFilePath = m_FinalPath + "\\BRASATRO\\" + strMailName + strExtension;
                                DestinationFolderPath = strMailFilePath;
                            }
                        }
                    }
                    else
                    {
                        DestinationFolderPath = strMailFilePath;
                    }
                }
                else
                {
                    DestinationFolderPath = strMailFilePath;
                }
            }
            return DestinationFolderPath;
        }


        /// <summary>
        // To get short file path
        // </summary>
        internal string GetShortFilePath(string ShortFolderPath,
            string FileNameWithoutExtension, string FileExtension)
        {
            string temp = null;
            try
            {
                // Check(Cut short) and make sure its less than or equal to 242
                temp = ShortFolderPath.TrimEnd(new Char[] { '\\' }) + "\\" + FileNameWithoutExtension;
                int i = FileNameWithoutExtension.Length;
                if (temp.Length > 242)
                {
                    while (temp.Length > 242)
                    {
                        if (i == 1)
                        {
                            break;                            
                        }
                        temp = ShortFolderPath.TrimEnd(new Char[] { '\\' }) + "\\" + FileNameWithoutExtension.Substring(0, i-1);
                        i = i - 1;
                    }
                }
                else
                {
                    return temp + FileExtension;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetShortFilePath :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ShortFolderPath = null;
                FileNameWithoutExtension = null;
            }
            return (temp + FileExtension);
        }

        /// <summary>
        /// True only for a non-empty path longer than 254 characters; null or empty gives false.
        /// </summary>
        private bool IsLongFilePath(string DestinationFilePath)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    if (DestinationFilePath.Length > 254)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->IsLongFilePath :: ", ex);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return result;
        }

        /// <summary>
        /// Makes sure the folder part of a file path exists, creating it with any missing parents.
        /// Returns true when the folder exists or was created. Returns false for null or empty
        /// input, or when creation fails; a path with no backslash also fails, because Substring
        /// throws and the error is logged.
        /// </summary>
        private bool CheckIfFolderIsPresent(string DestinationFilePath)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    string FolderPath = DestinationFilePath.Substring(0, (DestinationFilePath.LastIndexOf("\\")));
                    if (Directory.Exists(FolderPath))
                    {
                        result = true;
                    }
                    else
                    {
                        Directory.CreateDirectory(FolderPath);
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->CheckIfFolderIsPresent", ex);
            }
            return result;
        }

        /// <summary>
        /// Same replacement as RemoveSpecialChars: on Windows, Re: A/B? becomes Re_ A_B_. A null
        /// name is logged and returned as null.
        /// </summary>
        private string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameString = filename;
            try
            {
                char[] invalidChars = Path.GetInvalidFileNameChars();
                foreach (char c in invalidChars)
                {
                    sanitisedNameString = sanitisedNameString.Replace(c, '_');
                }
                // The backslash separates these paths even where the system allows it in a name.
                sanitisedNameString = sanitisedNameString.Replace('\\', '_');
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->RemoveInvalidCharsFromFileName", ex);
            }
            return sanitisedNameString;
        }

        /// <summary>
        /// Keeps the part before the first backslash, such as the drive D:, and in the rest
        /// replaces the platform's invalid path characters plus * " ? / &gt; &lt; :. Backslashes
        /// survive, so D:\out\a:b?.EML becomes D:\out\a_b_.EML. A path with no backslash makes
        /// Substring throw; the error is logged, both parts are still null, and the result is an
        /// empty string.
        /// </summary>
        private string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string p_strRootPathName = null;
            string p_strFolderPath = null;
            try
            {
                p_strRootPathName = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                p_strFolderPath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));
                foreach (char c in Path.GetInvalidPathChars())
                {
                    p_strFolderPath = p_strFolderPath.Replace(c, '_');
                }
                p_strFolderPath = p_strFolderPath.Replace("*", "_");
                p_strFolderPath = p_strFolderPath.Replace(@"""", "_");
                p_strFolderPath = p_strFolderPath.Replace("?", "_");
                p_strFolderPath = p_strFolderPath.Replace("/", "_");
                p_strFolderPath = p_strFolderPath.Replace(">", "_");
                p_strFolderPath = p_strFolderPath.Replace("<", "_");
                p_strFolderPath = p_strFolderPath.Replace(":", "_");

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->RemoveInvalidCharsFromFilePath", ex);
            }
            return p_strRootPathName + p_strFolderPath;
        }

        /// <summary>
        /// Looks up the factory class and dll name for a writer in an encrypted XML listing in the
        /// XML folder beside the running assembly. The decrypted text is parsed; among elements
        /// with the configured tag that carry Name, Dll and ClassName attributes, the first whose
        /// Name matches p_WriterName, ignoring case, wins. Both outputs stay empty when the file is
        /// missing, decryption yields nothing, nothing matches or an exception is logged. Every
        /// call in this class passes an empty p_Version, so only the name is compared.
        /// </summary>
        private void GetClassNameFromWriterXMLFile(string p_WriterName,
            out string p_FactoryClassName, out string p_DllName, string p_Version)
        {
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            FileProtection FileProt = null;
            XmlDocument xml_Doc = null;
            XmlNodeList node_List = null;
            try
            {
                string p_WriterXMLFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\" + MessageClass.WriterXmlFilePath;
                if (File.Exists(p_WriterXMLFilePath))
                {
                    FileProt = new FileProtection();
                    string strXml = FileProt.DecryptXMLFile(p_WriterXMLFilePath);
                    if (!string.IsNullOrEmpty(strXml))
                    {
                        xml_Doc = new XmlDocument();
                        // With no resolver, the parser does not fetch external DTDs or entities
                        // referenced by the decrypted text.
                        xml_Doc.XmlResolver = null;
                        xml_Doc.LoadXml(strXml);
                        node_List = xml_Doc.GetElementsByTagName(MessageClass.WriterXMLTagName);
                        foreach (XmlNode nd in node_List)
                        {
                            if (nd != null
                                && nd.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower()
                                && nd.Attributes[RdrWriXMlAttributes.Name] != null
                                && nd.Attributes[RdrWriXMlAttributes.Dll] != null
                                && null != nd.Attributes[RdrWriXMlAttributes.ClassName])
                            {
                                if (string.Empty == p_Version)
                                {
                                    if (nd.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                                    {
                                        p_FactoryClassName = nd.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = nd.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (nd.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower()
                                        && nd.Attributes[RdrWriXMlAttributes.Version].Value.ToLower() == p_Version.ToLower())
                                    {
                                        p_FactoryClassName = nd.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = nd.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        p_DllName = p_WriterXMLFilePath;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", ex);
            }
        }
    }
}
