/*
 * Runs a batch export of the mailbox files listed in the main window's grid and shows per-file
 * progress and item counts on the export report form. Export walks the grid rows in order and, for
 * each file, adds a report row, prepares a WriterManager for the destination and then starts a
 * ReaderManager on the source. Reader events (mailbox, folder, item, percent, scan complete) come
 * back into the handlers here, which pass items on to the writer and push progress to the form
 * through Control.Invoke. Flags shared between Export, the handlers and StopProcess (stopped, scan
 * complete, stop result, current percentage) decide whether the completion message or the stop
 * path updates the form.
 */
using System;
using System.Collections.Generic;
using RalviLor.Model;
using RalviLor.Classes;
using SysFramework.Tools;
using System.IO;
using System.Windows.Forms;
using log4net;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using RalviLor.View;
using TORTEZA.Logger;
using TORTEZA.Writer;
using System.Threading;

namespace RalviLor.Model
{
    /// <summary>
    /// Coordinates one ReaderManager and one WriterManager for a list of files. It holds the
    /// per-file state that the reader's event handlers read while a file is being processed.
    /// </summary>
    public class BatchOSTManager
    {
        /// <summary>
        /// These delegate types wrap parameterless UI methods so that they can be passed to
        /// Control.Invoke and run on the form's thread.
        /// </summary>
        public delegate void m_DeleUpdatePer();
        public delegate void m_DeleUpdatePer1();
        public delegate void m_DelUpdtRow();
        public delegate void ButtonEnabling();
        public delegate void AllowSortingAfterExport();
        public delegate void ButtonEnablingAfterDrivefull();
        public delegate void DisplayPercent(long percent);
        public delegate void DisplayCalCount(int iCalCount);

        private string CLASS_NAME = "BatchOSTManager";
        /// <summary>
        /// Static, so every instance writes to the same log4net logger; start and end markers are
        /// also logged through Error.
        /// </summary>
        public static  ILog m_objLogFile = LogManager.GetLogger("BatchOSTManager");
        /// <summary>
        /// Replaced in both constructors by a ReaderManager that receives this instance and the
        /// main form.
        /// </summary>
        private ReaderManager m_objReaderManager = new ReaderManager();
        private WriterManager m_objWriterManager = null;
        private ExportForm m_objExportForm = null;
        private MainForm m_objMainForm = null;
        private ExportReport m_objDisplayExport = null;
        private Folder objFolder = null;
        private OperationParam.ExportAs m_ExportAs;
        /// <summary>
        /// Overall progress from 0 to 100. It is set before UpdatePer is invoked, and UpdatePer
        /// reads it to choose between the progress update and the completion path.
        /// </summary>
        public float m_iPercentage = 0;
        /// <summary>
        /// One-based number of the file now being exported; the percent handler uses it to count
        /// files already finished.
        /// </summary>
        private int m_CountFile = 0;
        /// <summary>
        /// Zero-based index of the current file. The count updaters match it against the report
        /// grid's row index, which lines up because Export adds one report row per file.
        /// </summary>
        private int m_FileCount = 0;
        private int m_ConventionIndex = 0;
        /// <summary>
        /// Largest number of items per folder that are forwarded to the writer when m_IsDemoVersion
        /// is set.
        /// </summary>
        int m_DemoVersion = 25;
        /// <summary>
        /// Items seen in the current folder across all item types; reset to zero by the
        /// folder-found handler.
        /// </summary>
        int m_DemoCount = 0;
        private int m_PerCount;
        private int m_intModPer;
        private int m_RowCount = 0;
        private int m_GridViewFileCnt = 0;
        private string m_SrcPath = null;
        private string m_DestPath = null;
        private string m_FileName = null;
        private string m_NamingConvention = null;
        private string m_ExportTypeAs = null;
        private string m_ArrayFileNames = null;
        private bool m_IsDemoVersion = false;
        /// <summary>
        /// Result returned by the reader's stop call; while true, UpdatePer shows neither progress
        /// nor completion.
        /// </summary>
        private bool m_ISResult = false;
        /// <summary>
        /// Set once the reader reports scan completion; after that StopProcess does nothing and
        /// returns false.
        /// </summary>
        private bool m_ScanComplete = false;
        public bool m_IsReadrComplete = false;
        /// <summary>
        /// Set by StopProcess; Export then skips the remaining files and the scan-complete handler
        /// leaves the form alone.
        /// </summary>
        public bool m_ProcessStopped = false;

        /// <summary>
        /// Folders of the current mailbox keyed by folder ID; cleared each time a new mailbox is
        /// reported.
        /// </summary>
        public Dictionary<string, Folder> m_FolderInfo = new Dictionary<string, Folder>();
        public Dictionary<int, string> m_FileInfo = new Dictionary<int, string>();
        public Dictionary<string, FileStream> f_objdictionary = new Dictionary<string, FileStream>();

        public event m_DeleUpdatePer m_eveUpdatePer;
        public event m_DeleUpdatePer1 m_eveUpdatePer1;
        public event m_DelUpdtRow m_eveUpdateRow;
        public event DisplayCalCount EventCalCount;

        /// <summary>
        /// Creates the reader before hooking its events, and the writer after, so every reader
        /// event is handled here from the start.
        /// </summary>
        public BatchOSTManager(MainForm p_objMainForm, ExportReport  p_objDisplayExport, Boolean p_IsDemoVersion)
        {
            m_objMainForm = p_objMainForm;
            m_objDisplayExport = p_objDisplayExport;
            m_IsDemoVersion = p_IsDemoVersion;
            m_objReaderManager = new ReaderManager(this,m_objMainForm);
            RegisterReaderMgrEvents();
            m_objWriterManager = new WriterManager(this,m_objMainForm);
        }

        /// <summary>
        /// Same wiring as the other constructor, but stores the export-as option instead of the
        /// demo flag, which keeps its default of false.
        /// </summary>
        public BatchOSTManager(MainForm p_objMainForm, ExportReport p_objDisplayExport, OperationParam.ExportAs p_ExportAs)
        {
            m_objMainForm = p_objMainForm;
            m_objDisplayExport = p_objDisplayExport;
            m_ExportAs = p_ExportAs;
            m_objReaderManager = new ReaderManager(this, m_objMainForm);
            RegisterReaderMgrEvents();
            m_objWriterManager = new WriterManager(this, m_objMainForm);
        }

        /// <summary>
        /// Processes every row of the main grid in turn on the calling thread. UI work is
        /// marshalled with Invoke only when InvokeRequired is true, so if this runs on the UI
        /// thread the button and report-row updates are skipped.
        /// </summary>
        public void Export(string p_ExportType, string p_NamingConvntn, string p_DestPath, int p_ConvntnIndex)
        {
            string strFunctionName = "Export";
            m_CountFile = 0;
            m_ISResult = false;
            m_ScanComplete = false;
            m_ProcessStopped = false;
            m_ExportTypeAs = p_ExportType;
            // Resets per-run state on the report form before any file is processed.
            m_objDisplayExport.ExportType  = p_ExportType;

            m_objLogFile.Error("<--- Export Started --->");
            if (m_objDisplayExport.dataGridView_DisplayExport.InvokeRequired)
            {
                m_objDisplayExport.dataGridView_DisplayExport.Invoke(new ButtonEnabling(ButtonSettings));
            }
            m_objDisplayExport.Result_alt_f4 = false;
            m_objDisplayExport.Result_CloseButton = false;
            m_objDisplayExport.m_icounter = 0;
            //Get Count of Mailbox to be Exported
            int iExportFileCount = m_objMainForm.dataGridView_Display.Rows.Count;
            string[] arrExportFileList = new string[iExportFileCount];

            List<string> list = new List<string>();
            // Counts how many earlier rows share a name in column 1. For names A, B, A the
            // samecount values are 0, 0 and 1, which the writer receives alongside the naming
            // convention.
            Dictionary<string, int> samenamefiles = new Dictionary<string, int>();
            try
            {
                foreach (DataGridViewRow dataGridViewRow in m_objMainForm.dataGridView_Display.Rows)
                {
                    if (samenamefiles.ContainsKey(dataGridViewRow.Cells[1].Value.ToString()))
                    {
                        samenamefiles[dataGridViewRow.Cells[1].Value.ToString()] = samenamefiles[dataGridViewRow.Cells[1].Value.ToString()] + 1;
                    }
                    else
                    {
                        samenamefiles.Add(dataGridViewRow.Cells[1].Value.ToString(), 0);
                    }
                    // For the third row m_CountFile becomes 3 and m_FileCount 2, matching the
                    // report grid row that UpdateRow is about to add.
                    m_CountFile++;
                    m_RowCount++;
                    m_FileCount = m_CountFile - 1;
                    m_DestPath = p_DestPath;
                    // Column 3 holds the source file path; the report row shows only its file
                    // name.
                    m_SrcPath = (string)dataGridViewRow.Cells[3].Value;
                     m_NamingConvention = p_NamingConvntn;
                    m_ConventionIndex = p_ConvntnIndex;
                    m_FileName = Path.GetFileName(m_SrcPath);
                    string pstfile = m_FileName;
                    m_GridViewFileCnt++;
                    int samecount = samenamefiles[dataGridViewRow.Cells[1].Value.ToString()];
                    // Pauses one second before every file, including those skipped after a stop.
                    System.Threading.Thread.Sleep(1000);
                    // After StopProcess the loop still runs through the remaining rows and updates
                    // counters, but it neither adds report rows nor starts readers or writers.
                    if (!m_ProcessStopped)
                    {
                        if (m_objDisplayExport.dataGridView_DisplayExport.InvokeRequired)
                        {
                            // Invoke is synchronous, so UpdateRow reads m_FileName while it still
                            // holds this row's name.
                            m_objDisplayExport.dataGridView_DisplayExport.Invoke(new m_DelUpdtRow(UpdateRow));
                        }
                        // The writer for this file is prepared before the reader starts, because
                        // the item handlers forward straight to m_objWriterManager.
                        m_objWriterManager.GetWriter(p_ExportType, m_SrcPath, p_DestPath, m_NamingConvention, m_ConventionIndex, samecount);
                        m_objReaderManager.GetReader(m_SrcPath, m_DestPath, iExportFileCount);
                    }
                    // The handler is removed before it is added, so it stays attached once.
                    m_objReaderManager.eveScanComplete -= new ReaderManager.ScanComplete(m_objReaderManager_eveScanComplete);
                    m_objReaderManager.eveScanComplete += new ReaderManager.ScanComplete(m_objReaderManager_eveScanComplete);
                }
            }
            catch (Exception objException)
            { 
            m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName,objException);
            }
            finally
            {
                // Runs once after the loop, whether it finished or threw, and releases the writer
                // last obtained.
                m_objWriterManager.m_IWriterObj.Release();
            }
        }

        /// <summary>
        /// Blocks the report button and column sorting while the export runs; SortAfterExport
        /// restores sorting at completion.
        /// </summary>
        public void ButtonSettings()
        {
            m_objDisplayExport.button_DisplayReport.Enabled = false;
                foreach (DataGridViewColumn colm in m_objDisplayExport.dataGridView_DisplayExport.Columns)
                {
                    m_objDisplayExport.dataGridView_DisplayExport.Columns[colm.Name].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
          
        }
        #region Private

        /// <summary>
        /// Forces overall progress to 100 and runs the completion path in UpdatePer. This happens
        /// only when not stopped, the bar is not already at 100, and the event arrives off the UI
        /// thread.
        /// </summary>
        private void m_objReaderManager_eveScanComplete()
        {
            string strFunctionName = "m_objReaderManager_eveScanComplete";
            try
            {
                    if (!m_ProcessStopped)
                    {
                        if (m_objDisplayExport.progressBar_ExportReport.Value != 100)
                        {
                            if (m_objDisplayExport.progressBar_ExportReport.InvokeRequired)
                            {
                                // Marking the scan complete first makes any later StopProcess call
                                // a no-op.
                                m_ScanComplete = true;

                                m_iPercentage = 100;
                                m_objDisplayExport.progressBar_ExportReport.Invoke(new m_DeleUpdatePer(UpdatePer));
                            }
                        }
                    }

            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Appends a report row for the current file with all five item counts at zero; the count
        /// updaters fill those cells later.
        /// </summary>
        private void UpdateRow()
        {
            string strFunctionName = "UpdateRow";
            try
            {
                       m_objDisplayExport.dataGridView_DisplayExport.Rows.Add(m_FileName,0,0,0,0,0);
                    m_objDisplayExport.dataGridView_DisplayExport.Refresh();

            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        #endregion
        
        #region Event Registration
        /// <summary>
        /// Each handler is removed before it is added, so calling this more than once still leaves
        /// exactly one subscription per event.
        /// </summary>
        private void RegisterReaderMgrEvents()
        {

            string strFunctionName = "RegisterReaderMgrEvents";
            try
            {
                if (m_objReaderManager != null)
                {
                    m_objReaderManager.eveCalFound -= new ReaderManager.CalFound(m_objReaderManager_eveCalFound);
                    m_objReaderManager.eveCalFound += new ReaderManager.CalFound(m_objReaderManager_eveCalFound);

                    m_objReaderManager.eveContFound -= new ReaderManager.ContFound(m_objReaderManager_eveContFound);
                    m_objReaderManager.eveContFound += new ReaderManager.ContFound(m_objReaderManager_eveContFound);

                    m_objReaderManager.eveDistListFound -= new ReaderManager.DistListFound(m_objReaderManager_eveDistListFound);
                    m_objReaderManager.eveDistListFound += new ReaderManager.DistListFound(m_objReaderManager_eveDistListFound);

                    m_objReaderManager.eveFolderFound -= new ReaderManager.FolderFound(m_objReaderManager_eveFolderFound);
                    m_objReaderManager.eveFolderFound +=new ReaderManager.FolderFound(m_objReaderManager_eveFolderFound);

                    m_objReaderManager.eveJrnlFound -= new ReaderManager.JrnlFound(m_objReaderManager_eveJrnlFound);
                    m_objReaderManager.eveJrnlFound += new ReaderManager.JrnlFound(m_objReaderManager_eveJrnlFound);

                    m_objReaderManager.eveMailBoxFound -= new ReaderManager.MailboxFound(m_objReaderManager_eveMailBoxFound);
                    m_objReaderManager.eveMailBoxFound +=new ReaderManager.MailboxFound(m_objReaderManager_eveMailBoxFound);

                    m_objReaderManager.eveMailFound -= new ReaderManager.MailFound(m_objReaderManager_eveMailFound);
                    m_objReaderManager.eveMailFound += new ReaderManager.MailFound(m_objReaderManager_eveMailFound);

                    m_objReaderManager.eveTskFound -= new ReaderManager.TskFound(m_objReaderManager_eveTskFound);
                    m_objReaderManager.eveTskFound += new ReaderManager.TskFound(m_objReaderManager_eveTskFound);

                    m_objReaderManager.eveUpdatePercent -= new ReaderManager.UpdatePercent(m_objReaderManager_eveUpdatePercent);
                    m_objReaderManager.eveUpdatePercent +=new ReaderManager.UpdatePercent(m_objReaderManager_eveUpdatePercent);

                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// A new mailbox starts with an empty folder map; the writer is told about it, and the
        /// report form is given the destination path.
        /// </summary>
        private void m_objReaderManager_eveMailBoxFound(object p_obj)
        {
            string strFunctionName = "m_objReaderManager_eveMailBoxFound";

            try
            {
                m_FolderInfo.Clear();
                m_objWriterManager.MailBoxFound(p_obj, m_SrcPath, m_DestPath);
                m_objDisplayExport.ExportPath(m_DestPath); 
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Each folder restarts the per-folder item count used by the demo limit. A folder ID
        /// already in the map keeps its first Folder object.
        /// </summary>
        private void m_objReaderManager_eveFolderFound(object p_obj)
        {
            string strFunctionName = "m_objReaderManager_eveFolderFound";

            try
            {
                m_DemoCount = 0;

                objFolder = (Folder)p_obj;
                string FolderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });
                if (!m_FolderInfo.ContainsKey(objFolder.m_objFolderID.m_strFolderID))
                {
                    m_FolderInfo.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);
                }
                // The comparison is exact and case-sensitive, so only the string "EML" skips
                // telling the writer about folders.
                if (m_ExportTypeAs != "EML")
                {
                    m_objWriterManager.EveFolderFound(p_obj);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);

            }
        }

        /// <summary>
        /// With the demo flag set and a limit of 25, items 26 and later in the same folder are
        /// counted but not written. A p_obj that is not a Mail throws on the cast and is only
        /// logged.
        /// </summary>
        private void m_objReaderManager_eveMailFound(object p_obj)
        {
            string strFunctionName = "m_objReaderManager_eveMailFound";
            try
            {
                m_DemoCount++;
                if (m_IsDemoVersion)
                {
                    if (m_DemoCount <= m_DemoVersion)
                    {
                        Mail  objMail = (Mail)p_obj;
                        m_objWriterManager.EveMailFound(p_obj);
                    }
                }
                else
                {
                    Mail objMail = (Mail)p_obj;
                    m_objWriterManager.EveMailFound(p_obj);
                }

            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Converts one file's percentage into overall progress across all files in the main grid.
        /// If that grid has no rows, the integer division throws and the exception is only logged.
        /// </summary>
        private void m_objReaderManager_eveUpdatePercent(int p_iPercentatge)
        {
            string strFunctionName = "m_objReaderManager_eveUpdatePercent";
            int iCount = m_objMainForm.dataGridView_Display.Rows.Count;
            float f_per = 0;
            try
            {
                // The files done and the current file's share are added before the one integer
                // division, so the last file at 100% gives exactly 100. For example, with 3 files
                // and the second at 50%, (1*100 + 50)/3 gives 50.
                f_per = ((m_CountFile - 1) * 100 + p_iPercentatge) / iCount;
                m_iPercentage = f_per;
                // Below 100 the form is updated only from a worker thread; at exactly 100, before
                // any stop, UpdatePer is invoked unconditionally so that completion is shown.
                if (m_iPercentage != 100)
                {
                    if (m_objDisplayExport.progressBar_ExportReport.InvokeRequired)
                    {
                        m_objDisplayExport.progressBar_ExportReport.Invoke(new m_DeleUpdatePer(UpdatePer));
                    }
                }
                if (m_iPercentage == 100 && !m_ISResult)
                {
                    m_objDisplayExport.progressBar_ExportReport.Invoke(new m_DeleUpdatePer(UpdatePer));
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);

            }
        }

        /// <summary>
        /// Runs on the UI thread. It first honours a stop request from the report form, then either
        /// moves the progress bar or, at 100, shows completion.
        /// </summary>
        private void UpdatePer()
        {
            string strFunctionName = "UpdatePer";
            try
            {
                if (m_objDisplayExport.ReturnResult)
                {
                    StopProcess();
                }
          
                // From here on it uses the main form's current report instance rather than the one
                // passed to the constructor.
                m_objDisplayExport = m_objMainForm.m_objDisplayExport;

                if (m_iPercentage != 100 && !m_ISResult)
                {
                         // The cast drops any fraction, though the percentage computed from
                         // integers is already whole.
                         m_objDisplayExport.progressBar_ExportReport.Value = (int)m_iPercentage;
                        m_objDisplayExport.label_CurntPer.Text = m_iPercentage + " % ";
                }
                else if (m_iPercentage == 100 && !m_ISResult)
                {
                    m_objDisplayExport.progressBar_ExportReport.Value = (int)m_iPercentage;
                    m_objDisplayExport.label_CurntPer.Text = m_iPercentage + " % ";
                    // Already on the UI thread here, so Invoke runs SortAfterExport directly
                    // before the message is shown.
                    m_objDisplayExport.dataGridView_DisplayExport.Invoke(new AllowSortingAfterExport(SortAfterExport));

                    SysUtil.ShowAlert(MessageClass.strAppName,"", "Export Process Completed Successfully.",Choice.OK,IconType.success);
                    m_objLogFile.Error("<--- Export Completed --->");
                        m_objDisplayExport.button_DisplayReport.Enabled = true;
                   
                    // On completion the stop button is hidden and disabled and the close button
                    // shown and enabled.
                    m_objDisplayExport.button_Stop.Enabled = false;
                    m_objDisplayExport.button_Stop.Visible = false;
                    m_objDisplayExport.btn_Close.Enabled = true;
                    m_objDisplayExport.btn_Close.Visible = true;
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Turns automatic sorting back on for every column once the export has finished.
        /// </summary>
        private void SortAfterExport()
        {
            foreach (DataGridViewColumn colm in m_objDisplayExport.dataGridView_DisplayExport.Columns)
            {
                m_objDisplayExport.dataGridView_DisplayExport.Columns[colm.Name].SortMode = DataGridViewColumnSortMode.Automatic;
            }
        }

        /// <summary>
        /// Same demo limit as mail; calendar, contact, journal, task and distribution list items
        /// all share m_DemoCount, so a folder with 20 mails and 10 contacts writes only the first
        /// 25 of those items in arrival order.
        /// </summary>
        private void m_objReaderManager_eveCalFound(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment)
        {
            string strFunctionName = "m_objReaderManager_eveCalFound";
            try
            {
                m_DemoCount++;
                if (m_IsDemoVersion)
                {
                    if (m_DemoCount <= m_DemoVersion)
                    {
                        AppointmentItem objAppointment = p_objAppointment;
                        m_objWriterManager.EveCalFound(objAppointment);
                    }
                }
                else
                {
                    AppointmentItem objAppointment = p_objAppointment;
                    m_objWriterManager.EveCalFound(objAppointment);
                }

            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Forwards contacts to the writer under the shared per-folder demo count.
        /// </summary>
        private void m_objReaderManager_eveContFound(TORTEZA.SysMessagingItems.ContactItem p_objContact)
        {
            string strFunctionName = "m_objReaderManager_eveContFound";
            try
            {
                m_DemoCount++;
                if (m_IsDemoVersion)
                {
                    if (m_DemoCount <= m_DemoVersion)
                    {
                        ContactItem objContact = p_objContact;
                        m_objWriterManager.EveContFound(objContact);
                    }
                }
                else
                {
                    ContactItem objContact = p_objContact;
                    m_objWriterManager.EveContFound(objContact);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Forwards journal items to the writer under the shared per-folder demo count.
        /// </summary>
        private void m_objReaderManager_eveJrnlFound(TORTEZA.SysMessagingItems.JournalItem p_objJournal)
        {
            string strFunctionName = "m_objReaderManager_eveJrnlFound";
            try
            {
                m_DemoCount++;
                if (m_IsDemoVersion)
                {
                    if (m_DemoCount <= m_DemoVersion)
                    {
                        JournalItem objJournal = p_objJournal;
                        m_objWriterManager.EveJrnlFound(objJournal);
                    }
                }
                else
                {
                    JournalItem objJournal = p_objJournal;
                    m_objWriterManager.EveJrnlFound(objJournal);
                }

            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Forwards tasks to the writer under the shared per-folder demo count.
        /// </summary>
        private void m_objReaderManager_eveTskFound(TORTEZA.SysMessagingItems.TaskItem p_objTask)
        {
            string strFunctionName = "m_objReaderManager_eveTskFound";
            try
            {
                m_DemoCount++;
                if (m_IsDemoVersion)
                {
                    if (m_DemoCount <= m_DemoVersion)
                    {
                        TaskItem objTask = p_objTask;
                        m_objWriterManager.EveTaskFound(objTask);
                    }
                }
                else
                {
                    TaskItem objTask = p_objTask;
                    m_objWriterManager.EveTaskFound(objTask);
                }

            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Forwards distribution lists to the writer under the shared per-folder demo count.
        /// </summary>
        private void m_objReaderManager_eveDistListFound(TORTEZA.SysMessagingItems.DistListItem p_objDistList)
        {
            string strFunctionName = "m_objReaderManager_eveDistListFound";
            try
            {
                m_DemoCount++;
                if (m_IsDemoVersion)
                {
                    if (m_DemoCount <= m_DemoVersion)
                    {
                        DistListItem objDistList = p_objDistList;
                        m_objWriterManager.EveDistListItemFound(objDistList);
                    }
                }
                else
                {
                    DistListItem objDistList = p_objDistList;
                    m_objWriterManager.EveDistListItemFound(objDistList);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Stops the reader only if scanning has not finished, and returns its result. It returns
        /// false when the scan was already complete or when an exception was logged.
        /// </summary>
        public bool StopProcess()
        {
            string strFunctionName = "StopProcess";
            bool IsResult = false;
            try
            {
                if (!m_ScanComplete)
                {
                    m_ProcessStopped = true;
                    IsResult = m_objReaderManager.m_objIReader2.StopProcess();
                    m_ISResult = IsResult;
                    // Percentage is set to 100 just for the form's after-stop settings. Invoke
                    // blocks until those settings run, so they see 100 before the value is reset
                    // to 0.
                    m_iPercentage = 100;
                    m_objDisplayExport.dataGridView_DisplayExport.Invoke(new ButtonEnablingAfterDrivefull(ButtonSettingsAfterDrivefull));
                   
                    m_iPercentage = 0;
                    // Clears the reader's counters so that a later run starts from zero.
                    m_objReaderManager.ScanCount = 0;
                    m_objReaderManager.m_recordCount = 0;
                }

                return IsResult;
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
                return IsResult;
            }
        }

        /// <summary>
        /// Passes the current percentage and stop result to the report form's after-stop settings.
        /// </summary>
        private void ButtonSettingsAfterDrivefull()
        {
                m_objDisplayExport.AfterDrivefullSettings(m_iPercentage,m_ISResult);
        }
        /// <summary>
        /// Methode to display the count in grid
        /// </summary>
        public void DisplayCount(int m_iCount, ItemInfo p_objItemInfo,string p_MailBoxName)
        {
            string strFunctionName = "DisplayCount";
            try
            {
                // Only calendar, contact, journal, mail and task counts reach the grid; any other
                // item type, such as distribution lists, falls to default and leaves the row
                // unchanged.
                switch (p_objItemInfo.Type)
                {
                    case ItemType.CALENDAR:
                        updateCalCount(m_iCount, p_MailBoxName);
                        break;
                    case ItemType.CONTACT:
                        updateContCount(m_iCount, p_MailBoxName);
                        break;
                    case ItemType.JOURNAL:
                        updateJrnlCount(m_iCount, p_MailBoxName);
                        break;
                    case ItemType.MAIL:
                        updateMailCount(m_iCount, p_MailBoxName);
                        break;
                    case ItemType.TASK:
                        updateTaskCount(m_iCount, p_MailBoxName);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        /// <summary>
        /// Methode to update the count for each mail update in the grid
        /// </summary>
        public void updateMailsCount(int p_MailCount, string p_strMailBoxName)
        {
            string strFunctionName = "updateMailsCount";
            try
            {
                // A row must match both the mailbox name and the current file index, so two files
                // with the same name update their own rows.
                foreach (DataGridViewRow dataGridViewRow in m_objDisplayExport.dataGridView_DisplayExport.Rows)
                {
                    if (dataGridViewRow.Cells["Column_FileName"].Value.ToString() == p_strMailBoxName && m_FileCount == dataGridViewRow.Index)
                    {
                        if (ExportReport.m_ExportInto != null)
                        {
                            // For EML exports the cell shows WriterManager's static EML file count
                            // instead of p_MailCount.
                            if (ExportReport.m_ExportInto.Equals("EML"))
                            {
                                dataGridViewRow.Cells["Column_Mail"].Value = WriterManager.m_emlfileCount;
                                break;
                            }
                        }
                        dataGridViewRow.Cells["Column_Mail"].Value = p_MailCount.ToString();
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }

        }

        private void updateCalCount(int p_Count, string p_strMailBoxName)
        {
            string strFunctionName = "updateCalCount";
            try
            {
                // Stops at the first matching row; if none matches, the grid is left unchanged.
                foreach (DataGridViewRow dataGridViewRow in m_objDisplayExport.dataGridView_DisplayExport.Rows)
                {
                    if (dataGridViewRow.Cells["Column_FileName"].Value.ToString() == p_strMailBoxName
                        && m_FileCount == dataGridViewRow.Index)
                    {
                        dataGridViewRow.Cells["Column_Calendar"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        private void updateMailCount(int p_Count, string p_strMailBoxName)
        {
            string strFunctionName = "updateMailCount";
            try
            {
                // Sets the mail cell to the raw integer, unlike updateMailsCount, which stores a
                // string or the EML count.
                foreach (DataGridViewRow dataGridViewRow in m_objDisplayExport.dataGridView_DisplayExport.Rows)
                {
                    if (dataGridViewRow.Cells["Column_FileName"].Value.ToString() == p_strMailBoxName
                        && m_FileCount == dataGridViewRow.Index)
                    {
                        dataGridViewRow.Cells["Column_Mail"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        private void updateContCount(int p_Count, string p_strMailBoxName)
        {
            string strFunctionName = "updateContCount";
            try
            {
                // Same row match as the other updaters, writing the contact column.
                foreach (DataGridViewRow dataGridViewRow in m_objDisplayExport.dataGridView_DisplayExport.Rows)
                {
                    if (dataGridViewRow.Cells["Column_FileName"].Value.ToString() == p_strMailBoxName
                        && m_FileCount == dataGridViewRow.Index)
                    {
                        dataGridViewRow.Cells["Column_Contact"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        private void updateJrnlCount(int p_Count, string p_strMailBoxName)
        {
            string strFunctionName = "updateJrnlCount";
            try
            {
                // Same row match as the other updaters, writing the journal column.
                foreach (DataGridViewRow dataGridViewRow in m_objDisplayExport.dataGridView_DisplayExport.Rows)
                {
                    if (dataGridViewRow.Cells["Column_FileName"].Value.ToString() == p_strMailBoxName
                        && m_FileCount == dataGridViewRow.Index)
                    {
                        dataGridViewRow.Cells["Column_Journal"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }

        private void updateTaskCount(int p_Count, string p_strMailBoxName)
        {
            string strFunctionName = "updateTaskCount";
            try
            {
                // Same row match as the other updaters, writing the task column.
                foreach (DataGridViewRow dataGridViewRow in m_objDisplayExport.dataGridView_DisplayExport.Rows)
                {
                    if (dataGridViewRow.Cells["Column_FileName"].Value.ToString() == p_strMailBoxName
                        && m_FileCount == dataGridViewRow.Index)
                    {
                        dataGridViewRow.Cells["Column_Task"].Value = p_Count;
                        break;
                    }
                }
          
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strFunctionName, objException);
            }
        }


        #endregion
        
    }
}
