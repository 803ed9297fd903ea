/*
 * Loads a mailbox reader plugin named in an encrypted XML config, runs one scan of a source file
 * with it, and passes the reader's callbacks on as this class's own events. GetReader gets the
 * factory class and DLL name from GetClassNameFromReaderXMLFile and asks the TORTEZA reader
 * manager to build the reader. It then attaches handlers through RegisterReaderEvents and calls
 * ScanFile. Each handler forwards one reader callback to the matching public event when it has
 * subscribers. ScanFile counts finished scans against m_recordCount, so one instance carries that
 * count across the GetReader calls of a batch; the working methods catch exceptions and log them
 * through log4net instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.ReaderManager;
using RalviLor.Classes;
using RalviLor.View;
using TORTEZA.SysMessagingItems;
using System.Linq;

namespace RalviLor.Model
{
    /// <summary>
    /// One instance is meant to serve a whole batch: ScanCount lives on the instance, so each
    /// file's GetReader call must go through the same object for eveScanComplete to be raised at
    /// the end.
    /// </summary>
    public class ReaderManager
    {
        /// <summary>
        /// declaring a static variable.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger(@"ReaderManager");

        /// <summary>
        /// declaring the private variables
        /// </summary>
        private string CLASS_NAME = "ReaderManager";
        /// <summary>
        /// Holds the reader returned by the latest factory call; ScanFile scans through
        /// m_objIReader2, which it sets to this same reference.
        /// </summary>
        public IReader2 m_objReader = null;
        private ExportForm m_objExportForm = null;
        private MainForm m_objMainForm = null;
        /// <summary>
        /// True only when the current GetReader call built a reader and attached its handlers;
        /// ScanFile calls Scan only while it is true.
        /// </summary>
        public bool m_IsRdrObj = false;
        public string m_strSrcPath = null;

        private BatchOSTManager m_objBatchOSTMgr = null;
        /// <summary>
        /// Rebuilt from scratch on every ScanFile call, so nothing from a previous file's scan
        /// settings carries over.
        /// </summary>
        public ScanParams m_objGetScanParams = null;
        public IReader2 m_objIReader2 = null;
        /// <summary>
        /// Number of files expected in the batch, set on each GetReader call. With 0, the
        /// completion event is never raised by the count, because ScanCount is already 1 when it is
        /// first compared.
        /// </summary>
        public int m_recordCount = 0;
        public string m_SrcPath = null;


        /// <summary>
        /// Declaring delegates
        /// </summary>
        /// <param name="p_obj"></param>
        public delegate void MailboxFound(object p_obj);

        /// <summary>
        /// The mailbox, folder and mail delegates pass on whatever object the reader supplies,
        /// without a cast or any check.
        /// </summary>
        public delegate void FolderFound(object p_obj);

        public delegate void MailFound(object p_obj);

        /// <summary>
        /// The item delegates are typed, one per item kind the reader reports, and each matches one
        /// handler below.
        /// </summary>
        public delegate void CalFound(AppointmentItem p_objAppointment);

        public delegate void ContFound(ContactItem p_objContact);

        public delegate void DistListFound(DistListItem p_objDistList);

        public delegate void JrnlFound(JournalItem p_objJournal);

        public delegate void NotesFound(NoteItem p_objNote);

        public delegate void TskFound(TaskItem p_objTask);


        /// <summary>
        /// declaring events.
        /// </summary>
        public event MailboxFound eveMailBoxFound;
        public event FolderFound eveFolderFound;
        public event MailFound eveMailFound;
        public event CalFound eveCalFound;
        public event ContFound eveContFound;
        public event DistListFound eveDistListFound;
        public event JrnlFound eveJrnlFound;
        public event NotesFound eveNotesFound;
        public event TskFound eveTskFound;
        /// <summary>
        /// Files counted so far in the current batch. Example with m_recordCount 3: successive
        /// ScanFile calls take it to 1, 2, then 3, which raises eveScanComplete and sets it back to
        /// 0.
        /// </summary>
        public int ScanCount = 0;

        public delegate void UpdatePercent(int p_iPercentatge);

        /// <summary>
        /// Carries the reader's percentage value through unchanged; no scaling or clamping happens
        /// here.
        /// </summary>
        public event UpdatePercent eveUpdatePercent;

        public delegate void FolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion);

        /// <summary>
        /// Raised once for each folder-completion notice from the reader, with the reader's own
        /// object passed through.
        /// </summary>
        public event FolderItemsCompletion eveFolderItemsCompletion;


        /// <summary>
        /// Delegates
        /// </summary>
        public delegate void ScanComplete();

        /// <summary>
        /// Events
        /// </summary>
        public event ScanComplete eveScanComplete;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_BatchOSTMgr"></param>
        /// <param name="p_MainForm"></param>
        public ReaderManager(BatchOSTManager p_BatchOSTMgr, MainForm p_MainForm)
        {
            // ScanFile reads m_ProcessStopped from this manager, so only this constructor gives a
            // usable scan path. With the default constructor the field stays null, the check in
            // ScanFile throws, and the exception is only logged.
            m_objBatchOSTMgr = p_BatchOSTMgr;
            m_objMainForm = p_MainForm;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReaderManager()
        {
        }

        /// <summary>
        /// Read mailbox on the basis of source path
        /// </summary>
        /// <param name="p_SrcPath"></param>
        /// <returns></returns>
        public bool GetReader(string p_SrcPath, string p_DestPath, int p_recordCount)
        {
            string METHOD_NAME = "GetReader";
            string strFileName = null;
            string strFactoryClassName = null;
            string strDllName = "";
            m_SrcPath = p_SrcPath;
            m_recordCount = p_recordCount;
            // Each call starts without a reader, so a failure here is not hidden by an earlier
            // call's success.
            m_IsRdrObj = false;

            try
            {
                // When the config file is missing, cannot be decrypted or has no matching entry,
                // both outputs come back empty, and the steps below still run with those empty
                // values.
                GetClassNameFromReaderXMLFile(out strFactoryClassName, out strDllName);

                TORTEZA.ReaderManager.ReaderManager objReaderManager = new TORTEZA.ReaderManager.ReaderManager();

                // The plugin DLL is looked up beside the running assembly. For example, an
                // assembly in folder D:\Tool with DLL name Rdr.dll gives D:\Tool\Rdr.dll.
                strFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + strDllName;
                CreateParam objcreateparam = new CreateParam();
                objcreateparam.m_strSourcePath = p_SrcPath;

                // The destination is a fixed folder under the current user's ApplicationData
                // folder and always ends with a backslash.
                objcreateparam.m_strDestinationPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\CDTPL\BatchOSTConverter" + @"\";

                // The direct cast throws InvalidCastException if the factory returns an object
                // that does not implement IReader2. The catch below handles it, so the method then
                // returns false.
                m_objReader = (IReader2)objReaderManager.GetReader(strFileName, strFactoryClassName, objcreateparam, "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}");
                // Other code can reach the reader through MessageClass.TempReaderobject; it is
                // stored even when it is null.
                MessageClass.TempReaderobject = m_objReader;
                if (m_objReader != null)
                {
                    // Handlers are attached before ScanFile, so any event the reader raises during
                    // Scan already has its handler in place.
                    RegisterReaderEvents(m_objReader);
                    // This flag has to be set before ScanFile, which scans only when it is true.
                    m_IsRdrObj = true;

                    //Scan file
                    ScanFile();
                }
            }

            catch (Exception Ex)
            {
                // An exception here leaves m_IsRdrObj false, because ScanFile catches its own
                // exceptions and nothing after the flag is set can throw out of this block.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);

            }

            // True means a reader was built and handed to ScanFile; whether the scan itself
            // succeeded is not reflected here.
            return m_IsRdrObj;
        }

        /// <summary>
        /// Scan file
        /// </summary>
        internal void ScanFile()
        {
            string METHOD_NAME = "ScanFile";
            bool isResult = false;
            try
            {
                m_objGetScanParams = new ScanParams();
                // The scan runs as a mailbox preview rather than a full item extraction.
                m_objGetScanParams.m_objScanType = ScanType.PreviewMailBox;
                m_objGetScanParams.m_objGetParams = new GetParams();
                FilterOption objFilter = new FilterOption();
                objFilter.bIsEmailFilter = true;
                objFilter.bIsCalFilter = true;
                objFilter.bIsHTML = true;
                objFilter.bIsTaskFilter = true;

                m_objGetScanParams.m_objGetParams.ObjectFilter = objFilter;

                // These GetParams replace the ones set above and are what Scan receives:
                // refresh-folder mode, no MD5 computation, and an item-type check.
                GetParams objGetParams = new GetParams();
                objGetParams.EnumMode = Mode.RefreshFolderOfItemsList;
                objGetParams.IsCalculateMD5 = false;

                objGetParams.ObjectFilter = new FilterOption();
		// All seven item kinds are enabled. The same object also becomes the scan object list at
		// m_ObjScanObjectList, so both settings stay in step.
		CheckItemType type = new CheckItemType();
                type.bCkhCalendar = true;
                type.bCkhContact = true;
                type.bCkhDistList = true;
                type.bCkhJournal = true;
                type.bCkhMail = true;
                type.bCkhTask = true;
                type.bCkhNote = true;
                objGetParams.ObjectFilter.ObjChkItemType = type;
                // PreviewAll is off, so the preview follows the item-type check rather than taking
                // everything.
                objGetParams.PreviewAll = false;

                m_objGetScanParams.m_objGetParams = objGetParams;
                // The folder hierarchy is kept and system folders are scanned as well.
                m_objGetScanParams.m_bMaintainFolderHiearchy = true;
                m_objGetScanParams.m_bSkipSystemFolders = false;


                m_objGetScanParams.m_ObjScanObjectList = type;
                m_objGetScanParams.m_objGetParams.EnumMode = Mode.RefreshFolderOfItemsList;
                if (m_IsRdrObj)
                {
                    m_objIReader2 = m_objReader;
                    // Scan goes through the reader built by GetReader. Any item, folder or
                    // percentage events it raises reach the handlers attached in
                    // RegisterReaderEvents.
                    isResult = m_objIReader2.Scan(m_objGetScanParams);
                }
                // Every file that was not stopped counts toward the batch, read or not, so the
                // batch completes after its last file. A stop starts the count again for the next
                // batch.
                if (!m_objBatchOSTMgr.m_ProcessStopped)
                {
                    ScanCount = ScanCount + 1;
                    // The completion check uses equality, so the event fires exactly when the
                    // count reaches the batch size.
                    if (ScanCount == m_recordCount)
                    {
                        ScanCount = 0;
                        eveScanComplete();

                    }
                }
                else
                {
                    // A stopped batch discards its partial count, so the next batch starts
                    // counting from 0.
                    ScanCount = 0;
                }

            }
            catch (Exception Ex)
            {
                // Failures while building parameters or scanning are only logged; GetReader's
                // return value does not change.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
           

        }

        /// <summary>
        /// Register Reader Events
        /// </summary>
        /// <param name="p_objReader"></param>
        private void RegisterReaderEvents(IReader2 p_objReader)
        {
            string METHOD_NAME = "RegisterReaderEvents";

        // Each handler is removed before it is added. Delegates built from the same method and
        // target compare equal, so registering the same reader again leaves one subscription per
        // event instead of doubled callbacks.
        try
        {
                //remove event
                p_objReader.eGetMailbox -= new TORTEZA.Reader.MailboxFound(p_objReader_eGetMailbox);
                p_objReader.eGetFolder -= new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);
                p_objReader.eGetMail -= new TORTEZA.Reader.MailFound(p_objReader_eGetMail);
                p_objReader.eventCalendarFound -= new CalendarFound(p_objReader_eventCalendarFound);
                p_objReader.eventContactFound -= new ContactFound(p_objReader_eventContactFound);
                p_objReader.eventDistListFound -= new DistributionListFound(p_objReader_eventDistListFound);
                p_objReader.eventJournalFound -= new JournalFound(p_objReader_eventJournalFound);
                p_objReader.eventNoteFound -= new NoteFound(p_objReader_eventNoteFound);
                p_objReader.eventTaskFound -= new TaskFound(p_objReader_eventTaskFound);
                p_objReader.eGetPercentage -= new UpdatePercentage(p_objReader_eGetPercentage);
                p_objReader.eFolderItemsCompletion -= new TORTEZA.Reader.FolderItemsCompletion(p_objReader_eFolderItemsCompletion);

                //add event

                p_objReader.eGetMailbox += new TORTEZA.Reader.MailboxFound(p_objReader_eGetMailbox);
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);
                p_objReader.eGetMail += new TORTEZA.Reader.MailFound(p_objReader_eGetMail);
                p_objReader.eventCalendarFound += new CalendarFound(p_objReader_eventCalendarFound);
                p_objReader.eventContactFound += new ContactFound(p_objReader_eventContactFound);
                p_objReader.eventDistListFound += new DistributionListFound(p_objReader_eventDistListFound);
                p_objReader.eventJournalFound += new JournalFound(p_objReader_eventJournalFound);
                p_objReader.eventNoteFound += new NoteFound(p_objReader_eventNoteFound);
                p_objReader.eventTaskFound += new TaskFound(p_objReader_eventTaskFound);
                p_objReader.eGetPercentage += new UpdatePercentage(p_objReader_eGetPercentage);
                // All eleven reader events are now wired to this instance's handlers.
                p_objReader.eFolderItemsCompletion += new TORTEZA.Reader.FolderItemsCompletion(p_objReader_eFolderItemsCompletion);

            }
        catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a mail box.
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_objReader_eGetMailbox(object p_obj)
        {
            string METHOD_NAME = "p_objReader_eGetMailbox";
            try
            {
                // With no subscriber the mailbox callback is dropped without any effect.
                if (eveMailBoxFound != null)
                {
                    eveMailBoxFound(p_obj);
                }
            }

            catch (Exception Ex)
            {
                // Exceptions thrown by subscribers are caught and logged here, so they do not
                // travel back into the reader that raised the callback.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a folder.
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_objReader_eGetFolder(object p_obj)
        {
            string METHOD_NAME = "p_objReader_eGetFolder";
            try
            {
                // Folder callbacks are forwarded unchanged to eveFolderFound subscribers, if there
                // are any.
                if (eveFolderFound != null)
                {
                    eveFolderFound(p_obj);
                }
            }

            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }

        }

        private void p_objReader_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            string METHOD_NAME = "p_objReader_eFolderItemsCompletion";
            try
            {
                // A subscriber exception here is logged and does not stop the reader's
                // folder-completion processing.
                if (eveFolderItemsCompletion != null)
                    eveFolderItemsCompletion(p_ClsFolderCompletion);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a mail.
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_objReader_eGetMail(object p_obj)
        {
            string METHOD_NAME = "p_objReader_eGetMail";
            try
            {
                if (eveMailFound != null)
                {
                    eveMailFound(p_obj);
                }
            }

            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting percentage count on parsing.
        /// </summary>
        /// <param name="p_iPercentatge"></param>
        private void p_objReader_eGetPercentage(int p_iPercentatge)
        {
            string METHOD_NAME = "p_objReader_eGetPercentage";
            try
            {
                // Percentage updates pass straight through; this class keeps no copy of the value.
                if (eveUpdatePercent != null)
                {
                    eveUpdatePercent(p_iPercentatge);
                }
            }

            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a task.
        /// </summary>
        /// <param name="p_objTask"></param>
        private void p_objReader_eventTaskFound(TaskItem p_objTask)
        {
            string METHOD_NAME = "p_objReader_eventTaskFound";
            try
            {
                // Task items go to eveTskFound subscribers in the order the reader raises them.
                if (eveTskFound != null)
                {
                    eveTskFound(p_objTask);
                }
            }

            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a note.
        /// </summary>
        /// <param name="p_objNote"></param>
        private void p_objReader_eventNoteFound(NoteItem p_objNote)
        {
            string METHOD_NAME = "p_objReader_eventNoteFound";
            try
            {
                // Note items are forwarded only when eveNotesFound has a subscriber.
                if (eveNotesFound != null)
                {
                    eveNotesFound(p_objNote);
                }
            }

            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a journal.
        /// </summary>
        /// <param name="p_objJournal"></param>
        private void p_objReader_eventJournalFound(JournalItem p_objJournal)
        {
            try
            {
                // Journal items are forwarded the same way; the log entry uses an inline literal
                // for the method name.
                if (eveJrnlFound != null)
                {
                    eveJrnlFound(p_objJournal);
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->p_objReader_eventJournalFound", Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a distribution list.
        /// </summary>
        /// <param name="p_objDistList"></param>
        private void p_objReader_eventDistListFound(DistListItem p_objDistList)
        {
            try
            {
                // Distribution lists reach eveDistListFound subscribers unchanged.
                if (eveDistListFound != null)
                {
                    eveDistListFound(p_objDistList);
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->p_objReader_eventDistListFound", Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a contact.
        /// </summary>
        /// <param name="p_objContact"></param>
        private void p_objReader_eventContactFound(ContactItem p_objContact)
        {
            try
            {
                // Contact items reach eveContFound subscribers unchanged.
                if (eveContFound != null)
                {
                    eveContFound(p_objContact);
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->p_objReader_eventContactFound", Ex);
            }
        }

        /// <summary>
        /// method to fire event on getting a calendar.
        /// </summary>
        /// <param name="p_objAppointment"></param>
        private void p_objReader_eventCalendarFound(AppointmentItem p_objAppointment)
        {
            try
            {
                // Appointment items are raised as eveCalFound.
                if (eveCalFound != null)
                {
                    eveCalFound(p_objAppointment);
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->p_objReader_eventCalendarFound", Ex);
            }
        }

        /// <summary>
        /// Gets class name from reader conf xml file
        /// </summary>
        /// <param name="p_FactoryClassName"></param>
        /// <param name="p_DllName"></param>
        private void GetClassNameFromReaderXMLFile(out string p_FactoryClassName, out string p_DllName)
        {
            string METHOD_NAME = "GetClassNameFromReaderXMLFile";
            // Both outputs start empty, so every exit path without a match, including an
            // exception, returns empty strings.
            p_FactoryClassName = "";
            p_DllName = "";
            FileProtection objfileprotection = null;

            XmlDocument objReader = null;

            try
            {
                // The config is read from an XML subfolder beside the running assembly, under the
                // file name held in MessageClass.ReaderXmlFilePath.
                string strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\" + MessageClass.ReaderXmlFilePath;
                if (File.Exists(strFilePath))
                {
                    objfileprotection = new FileProtection();




                    // The file is decrypted into an XML string first. A null or empty result skips
                    // parsing and leaves both outputs empty.
                    string xml = objfileprotection.DecryptXMLFile(strFilePath);

                    if (!string.IsNullOrEmpty(xml))
                    {
                        objReader = new XmlDocument();
                        // With XmlResolver set to null, LoadXml does not fetch external DTDs or
                        // entities referenced by the text.
                        objReader.XmlResolver = null;
                        objReader.LoadXml(xml);
                        // GetElementsByTagName collects matching elements from anywhere in the
                        // document, not only at the top level.
                        XmlNodeList xmlnodelist = objReader.GetElementsByTagName(MessageClass.ReaderXMLTagName);

                        foreach (XmlNode xmlnodeItem in xmlnodelist)
                        {
                            // Entries that lack any of the name, DLL or class-name attributes are
                            // skipped rather than treated as errors.
                            if (xmlnodeItem != null
                                            && xmlnodeItem.Name.ToLower() == MessageClass.ReaderXMLTagName.ToLower()
                                            && xmlnodeItem.Attributes[RdrWriXMlAttributes.Name] != null
                                            && xmlnodeItem.Attributes[RdrWriXMlAttributes.Dll] != null
                                            && null != xmlnodeItem.Attributes[RdrWriXMlAttributes.ClassName])
                            {
                                // The first entry whose Name equals the OST reader name, ignoring
                                // case, is taken. Names that differ only in letter case both
                                // match, and any later duplicates are never looked at.
                                if (xmlnodeItem.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == ReaderNames.OSTReader.ToLower())
                                {
                                    p_FactoryClassName = xmlnodeItem.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                    p_DllName = xmlnodeItem.Attributes[RdrWriXMlAttributes.Dll].Value;
                                    break;

                                }
                            }
                        }

                    }
                }

            }
            catch (Exception Ex)
            {
                // Decryption or parse errors are logged, and the outputs keep the empty values set
                // at the start.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, Ex);
            }
        }


    }
}
