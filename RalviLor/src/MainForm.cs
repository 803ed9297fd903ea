/*
 * Main window of a batch file converter. The constructor checks a licence type and activation
 * code, then either shows a splash screen and builds the UI, or closes. Users add files by file
 * dialog, by folder or by CSV list, and the presenter fills dataGridView_Display. Remove, Remove
 * All and Next are enabled whenever the grid has rows and disabled when it empties. Next opens an
 * export dialog, starts a worker thread that passes the chosen options to the presenter's
 * StartExport, and shows the export report modally while that thread runs. The demo flag is set
 * once in the constructor and drives the title, the Buy menu item and what the presenter and
 * export form receive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using log4net.Config;
using SysFramework.Tools;
using RalviLor.Classes;
using RalviLor.Properties;
using RalviLor.Presenter;
using RalviLor.View;

namespace RalviLor
{
    /// <summary>
    /// The form is the view half of a view-presenter pair. The presenter is built at the end of
    /// LaunchApplication, after the controls exist, and it is given this form and the report
    /// screen.
    /// </summary>
    public class MainForm : Form
    {
        #region Variables

        //Logging object
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("MainForm");

        //Class Name
        private string CLASS_NAME = "MainForm";

        //Trial Version or full version
        private bool m_IsDemoVersion = false;

        //Object of MainFormPresenter
        internal RalviLor.Presenter.MainFormPresenter m_objMainFormPresenter = null;

        //Object of ExportReport screen 
        public RalviLor.View.ExportReport m_objDisplayExport = null;

        public Dictionary<string, FileStream> f_objdictionary = new Dictionary<string, FileStream>();

        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel_MainForm;
        private Panel panel1;
        private Panel panel_ImageView;
        private Panel panel_GridView;
        private Panel panel_Menu;
        private Panel panel_Bottom;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem ToolStripMenuItem_AddFile;
        private ToolStripMenuItem ToolStripMenuItem_Exit;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem ToolStripMenuItem_AboutUs;
        private Button button_RemoveAll;
        private Button button_Remove;
        private Button button_AddFolder;
        private Button button_AddFile;
        private Button button_Next;
        public DataGridView dataGridView_Display;
        private ToolStripMenuItem helpToolStripMenuItem1;
        private ToolStripMenuItem buyToolStripMenuItem;
        private ToolStripMenuItem checkPrerequisiteToolStripMenuItem;
        private DataGridViewImageColumn Column_Icon;
        private DataGridViewTextBoxColumn Column_FileName;
        private DataGridViewTextBoxColumn Column_Size;
        private DataGridViewTextBoxColumn Column_FilePath;
        #endregion
        #region ...Constructors...
        /// <summary>
        /// This constructor is called for choosing demo or registered version depending on activation code success or failure.
        /// </summary>
        /// <param name="p_LicType">DEMO OR FULL</param>
        /// <param name="p_actCode">Activation Status Code</param>
        public MainForm(string p_LicType, string p_actCode)
        {
            try
            {
                // ToUpper makes the match case-insensitive, so "demo" and "Demo" both select this
                // branch. A null p_LicType throws into the empty catch below, so
                // InitializeComponent never runs.
                if (p_LicType.ToUpper() == "DEMO")
                {
                    // In demo mode, codes "100" and "101" are treated the same. Both show the
                    // splash and launch without any alert.
                    m_IsDemoVersion = true;
                    //Activation code corresponding to the type of version is matched 
                    if (p_actCode == "100" || p_actCode == "101")
                    {
                        DisplaySplashScreen();
                        LaunchApplication();
                    }
                    else
                    {
                        // Any other code closes the form before InitializeComponent has run, and
                        // return skips the rest of the constructor.
                        Close();
                        return;
                    }
                }
                else if (p_LicType.ToUpper() == "FULL")
                {
                    // In full mode, "101" shows a success alert before launching, "100" launches
                    // silently, and any other code closes the form.
                    m_IsDemoVersion = false;
                    //Activation code corresponding to the type of version is matched 
                    if (p_actCode == "101")
                    {
                        SysUtil.ShowAlert("PrinoVex Batch OST Converter", "License activated successfully.");
                        DisplaySplashScreen();
                        LaunchApplication();
                    }
                    else if (p_actCode == "100")
                    {
                        DisplaySplashScreen();
                        LaunchApplication();
                    }
                    else
                    {
                        Close();
                        return;
                    }
                }
                //code to handle Arg Count Mismatch cases
                else
                {
                    // A licence type that is neither DEMO nor FULL shows an error alert, then
                    // closes the form without building controls.
                    SysUtil.ShowAlert("PrinoVex Batch OST Converter", "Error occurs while license validation.", Choice.OK,
                        IconType.Error);
                    Close();
                    return;
                }

            }
            catch (Exception)
            {
            }
        }
        //End

        /// <summary>
        /// This method displays Splashscreen
        /// </summary>
        private void DisplaySplashScreen()
        {
            //Show splash screen.
            try
            {
                // The splash is shown before LaunchApplication calls InitializeComponent, so it
                // appears before any main-window control exists.
                Splash_Screen obj = new Splash_Screen();
                // Loads the log4net configuration from the application config. LaunchApplication
                // configures it again later.
                XmlConfigurator.Configure();
                obj.Show();
                // The splash is painted once before the calling UI thread is blocked for 5
                // seconds; it is not repainted during this wait.
                obj.Refresh();
                Thread.Sleep(5000);
                // Closed after the wait, so the splash never overlaps the main form.
                obj.Close();
            }
            catch (Exception p_e)
            {

                // The message and the stack trace are logged as two separate error entries.
                m_objLogFile.Error(("MainForm->DisplaySplashScreen(): " + p_e.Message));
                m_objLogFile.Error(("MainForm->DisplaySplashScreen(): " + p_e.StackTrace));
            }

        }
        /// <summary>
        /// This method launches the application initializing the components and creating objects for
        /// Presenter and View classes
        /// </summary>
        private void LaunchApplication()
        {
            // The order matters. Controls must exist before the Buy item is touched, and the
            // presenter is built last because it takes this form and the report. Any exception
            // goes to the empty catch and silently skips the remaining steps.
            try
            {
                //Initialize application components
                InitializeComponent();

                // The first-run check runs after the controls are built, so the window exists
                // while the check runs.
                CallPrerequisite();
                //Set configuration file for logging 
                XmlConfigurator.Configure();

                //Create object of ExportReport screen class
                m_objDisplayExport = new ExportReport(this);

                //Enabling/Disabling Buy menu item on the basis of the type of version : Demo or Full
                if (m_IsDemoVersion)
                {
                    // Buy is clickable only in the demo version.
                    buyToolStripMenuItem.Enabled = true;
                }
                else
                {
                    buyToolStripMenuItem.Enabled = false;
                }

                //Create Presenter class object with screen class objects and version information
                m_objMainFormPresenter = new MainFormPresenter(this, m_objDisplayExport, m_IsDemoVersion);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks only when the IsFirstRun setting reads "true" in any case, then saves it as
        /// "false" in the program's configuration file. If the key is missing, ToUpper throws a
        /// NullReferenceException. That exception is logged, and the check is skipped.
        /// </summary>
        private void CallPrerequisite()
        {
            try
            {
                string isFirstRun = System.Configuration.ConfigurationSettings.AppSettings["IsFirstRun"].ToUpper();
                if (isFirstRun == "TRUE")
                {
                    // The first-run path passes false for checkOnce, while the menu item passes
                    // true.
                    checkRequisition(false);
                    // ConfigurationUserLevel.None opens the application-wide config file, not a
                    // per-user one. Because checkRequisition catches its own exceptions, the flag
                    // is saved as "false" even if the check itself failed.
                    System.Configuration.Configuration objConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                    objConfig.AppSettings.Settings["IsFirstRun"].Value = "false";
                    objConfig.Save();
                }

            }
            catch (Exception exp)
            {
                // If opening or saving the config throws, the setting stays "true", so the check
                // runs again at the next launch.
                m_objLogFile.Error("MainForm Class ->CallPrerequisite() :: ", exp);
            }

        }

        //End
        #endregion

        #region ...Events...
        /// <summary>
        /// Button Add File  Click Event
        /// </summary>
        /// <param name="p_objSender"></param>
        /// <param name="p_objEvent"></param>
        private void button_AddFile_Click(object sender, EventArgs e)
        {
            //Method Name
            string METHOD_NAME = "button_AddFile_Click";

            // The filter limits the dialog to .ost files, and Multiselect lets one pick add
            // several files. Each file is passed to the presenter separately.
            try
            {
                //Create object of OpenFileDIalog
                OpenFileDialog dialog = new OpenFileDialog();

                //Filter to restrict selection of ost file only
                dialog.Filter = "OST Files (*.ost)|*.OST";

                //Allow multiple selection
                dialog.Multiselect = true;

                //ShowDialog when dialog is shown
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    //Get Fullname of file
                    string[] paths = dialog.FileNames;

                    //Iterate for all selected files and get full names
                    foreach (string path in paths)
                    {
                        // FileInfo.FullName gives the presenter an absolute path, whatever form
                        // the dialog returned.
                        FileInfo fileinfo = new FileInfo(path);
                        string fileName = fileinfo.FullName;

                        //Call presenter class method to add files on grid
                        m_objMainFormPresenter.AddFile(fileName);
                    }
                }

                // This check also runs when the dialog is cancelled. It only ever enables the
                // buttons, so it keeps them in step with rows that already exist.
                if (dataGridView_Display.RowCount > 0)
                {
                    button_Remove.Enabled = true;
                    button_RemoveAll.Enabled = true;
                    button_Next.Enabled = true;
                }

            }
            catch (Exception p_e)
            {
                //log detailed error here
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, p_e);
            }
        }
        //End

        /// <summary>
        /// Button Add Folder Click Event : Read files
        /// </summary>
        /// <param name="p_objSender"></param>
        /// <param name="p_objEvent"></param>
        private void button_AddFolder_Click(object sender, EventArgs e)
        {
            // Adds files in bulk through AddFileForm, which yields either a folder path or a CSV
            // file path.
            string METHOD_NAME = "button_AddFolder_Click";
            try
            {
                // Shown modally, so its fields are read only after the user closes it.
                AddFileForm objAddFileForm = new AddFileForm();

                objAddFileForm.ShowDialog();

                // Nothing is added unless the form reports a selection. If both paths are filled,
                // the folder path wins and the CSV path is ignored.
                if (objAddFileForm.m_ISFolderSelected)
                {
                    #region ..Add Folder..
                    //Process All Folder
                    if (!string.IsNullOrEmpty(objAddFileForm.m_strFolderPath))
                    {
                        m_objMainFormPresenter.AddFolder(objAddFileForm.m_strFolderPath);
                    }
                    else if (!string.IsNullOrEmpty(objAddFileForm.m_strCSVFilePath))//Process CSV File
                    {
                        m_objMainFormPresenter.AddCSVFile(objAddFileForm.m_strCSVFilePath);
                    }

                    #endregion end....
                }
                // Disposed only after both path fields have been read.
                objAddFileForm.Dispose();

                // The same enabling rule as the Add File handlers: the buttons turn on once the
                // grid holds any row.
                if (dataGridView_Display.RowCount > 0)
                {
                    button_Remove.Enabled = true;
                    button_RemoveAll.Enabled = true;
                    button_Next.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, ex);
            }
        }
        //End

        /// <summary>
        /// Remove files from grid
        /// </summary>
        /// <param name="p_objSender"></param>
        /// <param name="p_objEvent"></param>
        private void button_Remove_Click(object sender, EventArgs e)
        {
            //Method Name
            string METHOD_NAME = "button_Remove_Click";

            try
            {
                try
                {
                    // Each selected row is removed by its current index. The inner catch takes any
                    // exception from these steps without logging it, so the outer handler's log
                    // call is not reached by them.
                    foreach (DataGridViewRow dgvRow in dataGridView_Display.SelectedRows)
                    {
                        dataGridView_Display.Rows.RemoveAt(dgvRow.Index);
                    }
                    // The buttons are disabled only when the last row is gone. Removing some rows
                    // leaves them enabled.
                    if (dataGridView_Display.RowCount == 0)
                    {
                        button_Remove.Enabled = false;
                        button_RemoveAll.Enabled = false;
                        button_Next.Enabled = false;
                    }
                }
                catch (Exception)
                {

                }

            }
            catch (Exception p_e)
            {
                //log detailed error here
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, p_e);
            }
        }
        //End

        /// <summary>
        /// Remove all files from grid
        /// </summary>
        /// <param name="p_objSender"></param>
        /// <param name="p_objEvent"></param>
        private void button_RemoveAll_Click(object sender, EventArgs e)
        {
            //Method Name
            string METHOD_NAME = "button_RemoveAll_Click";

            // Answering No returns with the grid untouched. Any other result clears every row.
            if (SysUtil.ShowAlert("PrinoVex Batch OST Converter", "Are you sure that you want to remove all files ?", Choice.YesNo,
                                   IconType.Question) == DialogResult.No)
            {
                return;
            }
            try
            {
                //Remove all rows from grid
                dataGridView_Display.Rows.Clear();
                // Clearing the grid empties it, so all three grid-dependent buttons are turned off
                // together.
                button_Remove.Enabled = false;
                button_RemoveAll.Enabled = false;
                button_Next.Enabled = false;
            }
            catch (Exception p_e)
            {
                //log detailed error here
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, p_e);
            }
        }
        //End

        /// <summary>
        /// Button Next Click Event
        /// </summary>
        /// <param name="p_objSender"></param>
        /// <param name="p_objEvent"></param>
        private void button_Next_Click(object sender, EventArgs e)
        {
            //Method Name
            string METHOD_NAME = "button_Next_Click";

            // Runs the export: a modal options dialog, then a worker thread plus a modal report
            // screen.
            try
            {
                //Create object of Export Form 
                ExportForm objExportForm = new ExportForm(this, m_IsDemoVersion);
                // Stores a static reference to this form in MessageClass before the export dialog
                // opens.
                MessageClass.m_TempObjMainForm = this;

                //Show Export Screen..
                objExportForm.ShowDialog();

                string strDestinationFolder = objExportForm.m_strDestFoldPath;
                // Only the form's values are read from here on.
                objExportForm.Dispose();

                // Conversion starts only if the export form recorded a Convert click. Otherwise
                // the handler simply ends.
                if (objExportForm.m_BtnConvrt)
                {
                    //Initialize Export Report screen
                    if (m_objDisplayExport == null)
                        m_objDisplayExport = new ExportReport(this);

                    //Set Parameters
                    ThreadParams p_threadParams = new ThreadParams(objExportForm.m_strNamingConvention, objExportForm.m_strDestFoldPath, objExportForm.m_objExportAs, objExportForm.m_ConventionIndex);

                    // The report's handle is created here, on the UI thread, so the export
                    // thread can Invoke on it even after an earlier export closed it.
                    IntPtr objReportHandle = m_objDisplayExport.Handle;

                    //Start Convert
                    Thread Backthread = new Thread(Convert);
                    // new Thread creates a foreground thread by default. The next line's
                    // ShowDialog then blocks the UI thread on the report screen while Convert
                    // runs.
                    Backthread.Start(p_threadParams);

                    //Display export report screen.
                    m_objDisplayExport.ShowDialog();
                }
            }
            catch (Exception p_e)
            {
                //log detailed error here
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, p_e);
            }
        }
        //End

        /// <summary>
        /// common method to convert and export.
        /// </summary>
        /// <param name="p_objParams"></param>
        private void Convert(object p_objParams)
        {
            //Method Name
            string METHOD_NAME = "Convert";

            // Runs on the worker thread started by button_Next_Click. It unpacks ThreadParams and
            // calls the presenter. Exceptions are logged here and never reach the UI thread.
            try
            {
                #region Set Parameters...
                // The cast assumes the thread was started with a ThreadParams. Any other argument
                // throws InvalidCastException into the catch.
                ThreadParams ObjParams = (ThreadParams)p_objParams;
                // The export type reaches the presenter as the string from m_ExportAs.ToString(),
                // not as the original value.
                string strExportAs = ObjParams.m_ExportAs.ToString();
                string strNamingConvention = ObjParams.m_strNamingConvention;
                string strDestFoldPath = ObjParams.m_strDestFoldPath;
                int intConventionIndx = ObjParams.m_ConventionIndx;
                #endregion

                //Call presenter to start export
                m_objMainFormPresenter.StartExport(strExportAs, strNamingConvention, strDestFoldPath, intConventionIndx);
            }
            catch (Exception p_e)
            {
                //log detailed error here
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, p_e);
            }
        }
        //End

        /// <summary>
        /// Menu Add File Click Event
        /// </summary>
        /// <param name="p_objSender"></param>
        /// <param name="p_objEvent"></param>
        private void ToolStripMenuItem_AddFile_Click(object sender, EventArgs e)
        {
            //Method Name
            string METHOD_NAME = "ToolStripMenuItem_AddFile_Click";

            // Same steps as button_AddFile_Click, so a change to one should be made to both.
            try
            {
                //Create object of OpenFileDIalog
                OpenFileDialog dialog = new OpenFileDialog();

                //Filter to restrict selection of OST file only
                dialog.Filter = "OST Files (*.ost)|*.OST";

                //Allow multiple selection
                dialog.Multiselect = true;

                //ShowDialog when dialog is shown
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    //Get Fullname of file
                    string[] paths = dialog.FileNames;

                    //Iterate for all selected files and get full names
                    foreach (string path in paths)
                    {
                        FileInfo fileinfo = new FileInfo(path);
                        string fileName = fileinfo.FullName;

                        //Call presenter class method to add files on grid
                        m_objMainFormPresenter.AddFile(fileName);
                    }
                }

                if (dataGridView_Display.RowCount > 0)
                {
                    button_Remove.Enabled = true;
                    button_RemoveAll.Enabled = true;
                    button_Next.Enabled = true;
                }

            }
            catch (Exception p_e)
            {
                //log detailed error here
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, p_e);
            }
        }
        //End

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Runs at Load, after the constructor has set the demo flag. The title becomes
            // MessageClass.strAppTitle plus " - Demo Version" or " - Full Version".
            string strMethodName = "MainForm_Load";
            try
            {
                if (m_IsDemoVersion)
                {
                    this.Text = MessageClass.strAppTitle + " - Demo Version";
                }
                else
                {
                    this.Text = MessageClass.strAppTitle + " - Full Version";
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + strMethodName, ex);
            }
        }

        /// <summary>
        /// Raised for every close, including Exit, the Alt+F4 shortcut and the window's close box,
        /// so each one asks for confirmation first.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (SysUtil.ShowAlert("PrinoVex Batch OST Converter", "Are you sure that you want to close the application ?", Choice.YesNo,
                                     IconType.Question) == DialogResult.No)
                {
                    // Setting e.Cancel keeps the window open, and return skips the process loop.
                    e.Cancel = true;
                    return;
                }
                // The executing assembly's name is used as the prefix for matching process names.
                string processName = Assembly.GetExecutingAssembly().GetName().Name;
                Process[] prs = Process.GetProcesses();

                // Every running process whose name starts with that prefix is killed. If
                // GetProcesses or Kill throws, the empty catch ends the loop and any remaining
                // matches are not reached.
                foreach (Process pr in prs)
                {
                    if (pr.ProcessName.StartsWith(processName))
                    {
                        pr.Kill();
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        private void ToolStripMenuItem_AboutUs_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Passes the product title, MessageClass.strAppVersion, a web address and the year
                // 2017 to SysUtil's About dialog.
                SysUtil.ShowAboutUs("PrinoVex Batch OST Converter",
                    RalviLor.Classes.MessageClass.strAppVersion,
                    "http://www.vendor.example/batch-ost-converter",
                    2017);

            }
            catch (Exception exe)
            {
                m_objLogFile.Error("MainForm class : aboutUsToolStripMenuItem_Click() : " + exe.Message);
                m_objLogFile.Error("Stack Strace :: " + exe.StackTrace);

            }
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // The help page opens in IExplore.exe as a separate process. If it fails to start,
                // that is only logged.
                Process.Start("IExplore.exe", "http://docs.vendor.example/batch-ost-converter/");
            }
            catch (Exception exe)
            {
                m_objLogFile.Error("MainForm Class -> helpToolStripMenuItem1_Click() :: " + exe.Message);
                m_objLogFile.Error("Stack Strace :: " + exe.StackTrace);
            }
        }

        private void buyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The demo flag is checked again here, even though the item is already disabled in
                // the full version.
                if (m_IsDemoVersion)
                {
                    Process.Start("IExplore.exe", "https://www.vendor.example/batch-ost-converter/order-now.html");
                }
            }
            catch (Exception exe)
            {
                m_objLogFile.Error("MainForm Class -> buyToolStripMenuItem_Click() :: " + exe.Message);
                m_objLogFile.Error("Stack Strace :: " + exe.StackTrace);
            }
        }

        private void checkPrerequisiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Any Prerequisite.txt in the startup folder is deleted before the check. The
                // check is then run with checkOnce true.
                string fPath = System.Windows.Forms.Application.StartupPath + "\\Prerequisite.txt";
                if (File.Exists(fPath)) File.Delete(fPath);
                checkRequisition(true);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error("MainForm Class ->checkPrerequisiteToolStripMenuItem_Click() :: ", exp);
                // Unlike the other handlers, a failure here is shown to the user with the
                // exception message as well as being logged.
                SysUtil.ShowAlert("PrinoVex Batch OST Converter", "The pre-requisite check could not run. " + exp.Message, Choice.Ok, IconType.ERROR);
            }
        }

        /// <summary>
        /// Start CheckPre-requisite.dll
        /// </summary>
        private void checkRequisition(bool checkOnce)
        {
            try
            {
                // All three Requisite flags are set before the check, and checkOnce is passed
                // unchanged to SysUtil.CheckPrerequisite.
                Requisite rqt = new Requisite();
                rqt.AccessToFileSystem = true;
                rqt.Outlook = true;
                rqt.AdobeReader = true;
                SysUtil.CheckPrerequisite(rqt, checkOnce);

            }
            catch (Exception exe)
            {
                m_objLogFile.Error("MainForm Class ->checkRequisition() :: " + exe.Message);
                m_objLogFile.Error("Stack Strace :: " + exe.StackTrace);
            }
        }

        /// <summary>
        /// Close raises FormClosing, so exiting from the menu still asks for confirmation.
        /// </summary>
        private void ToolStripMenuItem_Exit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The handler is wired to CellContentClick but is empty, so clicking a cell only changes
        /// the selection.
        /// </summary>
        private void dataGridView_Display_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        #endregion

        #region ...Methods...

        /// <summary>
        /// Releases the components container when disposing, then lets the base Form release the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a four-row by two-column table. Rows are 30, 80, fill and 40 pixels high, and
        /// columns are fill and 117 pixels wide. The menu, banner and bottom bar span both columns,
        /// with the grid at column 0 and the buttons at column 1 of the third row. The grid is
        /// read-only, selects full rows and blocks user add and delete. Remove, Remove All and Next
        /// start disabled to match the empty grid. This runs only from LaunchApplication, so the
        /// controls exist only after a licence check succeeds.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.tableLayoutPanel_MainForm = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.ToolStripMenuItem_AddFile = new ToolStripMenuItem();
            this.ToolStripMenuItem_Exit = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.ToolStripMenuItem_AboutUs = new ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new ToolStripMenuItem();
            this.buyToolStripMenuItem = new ToolStripMenuItem();
            this.checkPrerequisiteToolStripMenuItem = new ToolStripMenuItem();
            this.panel_ImageView = new Panel();
            this.panel_GridView = new Panel();
            this.dataGridView_Display = new DataGridView();
            this.Column_Icon = new DataGridViewImageColumn();
            this.Column_FileName = new DataGridViewTextBoxColumn();
            this.Column_Size = new DataGridViewTextBoxColumn();
            this.Column_FilePath = new DataGridViewTextBoxColumn();
            this.panel_Menu = new Panel();
            this.button_RemoveAll = new Button();
            this.button_Remove = new Button();
            this.button_AddFolder = new Button();
            this.button_AddFile = new Button();
            this.panel_Bottom = new Panel();
            this.button_Next = new Button();
            this.tableLayoutPanel_MainForm.SuspendLayout();
            this.panel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panel_GridView.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView_Display)).BeginInit();
            this.panel_Menu.SuspendLayout();
            this.panel_Bottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_MainForm
            // 
            this.tableLayoutPanel_MainForm.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel_MainForm.ColumnCount = 2;
            this.tableLayoutPanel_MainForm.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel_MainForm.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 117F));
            this.tableLayoutPanel_MainForm.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel_MainForm.Controls.Add(this.panel_ImageView, 0, 1);
            this.tableLayoutPanel_MainForm.Controls.Add(this.panel_GridView, 0, 2);
            this.tableLayoutPanel_MainForm.Controls.Add(this.panel_Menu, 1, 2);
            this.tableLayoutPanel_MainForm.Controls.Add(this.panel_Bottom, 0, 3);
            this.tableLayoutPanel_MainForm.Dock = DockStyle.Fill;
            this.tableLayoutPanel_MainForm.Location = new Point(0, 0);
            this.tableLayoutPanel_MainForm.Margin = new Padding(0);
            this.tableLayoutPanel_MainForm.Name = "tableLayoutPanel_MainForm";
            this.tableLayoutPanel_MainForm.RowCount = 4;
            this.tableLayoutPanel_MainForm.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel_MainForm.Size = new Size(784, 562);
            this.tableLayoutPanel_MainForm.TabIndex = 0;
            // 
            // panel1
            // 
            this.tableLayoutPanel_MainForm.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.menuStrip1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(1, 1);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(782, 30);
            this.panel1.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(782, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.ToolStripMenuItem_AddFile,
            this.ToolStripMenuItem_Exit});
            this.fileToolStripMenuItem.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // ToolStripMenuItem_AddFile
            // 
            this.ToolStripMenuItem_AddFile.Image = Resources.Open;
            this.ToolStripMenuItem_AddFile.Name = "ToolStripMenuItem_AddFile";
            this.ToolStripMenuItem_AddFile.Size = new Size(132, 22);
            this.ToolStripMenuItem_AddFile.Text = "Add File ";
            this.ToolStripMenuItem_AddFile.Click += new EventHandler(this.ToolStripMenuItem_AddFile_Click);
            // 
            // ToolStripMenuItem_Exit
            // 
            this.ToolStripMenuItem_Exit.Image = Resources.m_exit;
            this.ToolStripMenuItem_Exit.Name = "ToolStripMenuItem_Exit";
            this.ToolStripMenuItem_Exit.ShortcutKeys = ((Keys)((Keys.Alt | Keys.F4)));
            this.ToolStripMenuItem_Exit.Size = new Size(132, 22);
            this.ToolStripMenuItem_Exit.Text = "Exit";
            this.ToolStripMenuItem_Exit.Click += new EventHandler(this.ToolStripMenuItem_Exit_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.ToolStripMenuItem_AboutUs,
            this.helpToolStripMenuItem1,
            this.buyToolStripMenuItem,
            this.checkPrerequisiteToolStripMenuItem});
            this.helpToolStripMenuItem.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // ToolStripMenuItem_AboutUs
            // 
            this.ToolStripMenuItem_AboutUs.Image = Resources.About;
            this.ToolStripMenuItem_AboutUs.Name = "ToolStripMenuItem_AboutUs";
            this.ToolStripMenuItem_AboutUs.Size = new Size(167, 22);
            this.ToolStripMenuItem_AboutUs.Text = "About Us";
            this.ToolStripMenuItem_AboutUs.Click += new EventHandler(this.ToolStripMenuItem_AboutUs_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Image = Resources.helpp;
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new Size(167, 22);
            this.helpToolStripMenuItem1.Text = "Help";
            this.helpToolStripMenuItem1.Click += new EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // buyToolStripMenuItem
            // 
            this.buyToolStripMenuItem.Image = Resources.buy;
            this.buyToolStripMenuItem.Name = "buyToolStripMenuItem";
            this.buyToolStripMenuItem.Size = new Size(167, 22);
            this.buyToolStripMenuItem.Text = "Buy";
            this.buyToolStripMenuItem.Click += new EventHandler(this.buyToolStripMenuItem_Click);
            // 
            // checkPrerequisiteToolStripMenuItem
            // 
            this.checkPrerequisiteToolStripMenuItem.Image = Resources.alert32;
            this.checkPrerequisiteToolStripMenuItem.Name = "checkPrerequisiteToolStripMenuItem";
            this.checkPrerequisiteToolStripMenuItem.Size = new Size(167, 22);
            this.checkPrerequisiteToolStripMenuItem.Text = "Check Pre-requisite";
            this.checkPrerequisiteToolStripMenuItem.Click += new EventHandler(this.checkPrerequisiteToolStripMenuItem_Click);
            // 
            // panel_ImageView
            // 
            this.panel_ImageView.BackgroundImage = Resources.BatchOst_Converter;
            this.panel_ImageView.BackgroundImageLayout = ImageLayout.Stretch;
            this.tableLayoutPanel_MainForm.SetColumnSpan(this.panel_ImageView, 2);
            this.panel_ImageView.Dock = DockStyle.Fill;
            this.panel_ImageView.Location = new Point(1, 32);
            this.panel_ImageView.Margin = new Padding(0);
            this.panel_ImageView.Name = "panel_ImageView";
            this.panel_ImageView.Size = new Size(782, 80);
            this.panel_ImageView.TabIndex = 1;
            // 
            // panel_GridView
            // 
            this.panel_GridView.Controls.Add(this.dataGridView_Display);
            this.panel_GridView.Dock = DockStyle.Fill;
            this.panel_GridView.Location = new Point(1, 113);
            this.panel_GridView.Margin = new Padding(0);
            this.panel_GridView.Name = "panel_GridView";
            this.panel_GridView.Size = new Size(664, 407);
            this.panel_GridView.TabIndex = 2;
            // 
            // dataGridView_Display
            // 
            this.dataGridView_Display.AllowUserToAddRows = false;
            this.dataGridView_Display.AllowUserToDeleteRows = false;
            this.dataGridView_Display.AllowUserToResizeRows = false;
            this.dataGridView_Display.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView_Display.BackgroundColor = Color.White;
            this.dataGridView_Display.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Display.Columns.AddRange(new DataGridViewColumn[] {
            this.Column_Icon,
            this.Column_FileName,
            this.Column_Size,
            this.Column_FilePath});
            this.dataGridView_Display.Dock = DockStyle.Fill;
            this.dataGridView_Display.GridColor = Color.White;
            this.dataGridView_Display.Location = new Point(0, 0);
            this.dataGridView_Display.Name = "dataGridView_Display";
            this.dataGridView_Display.ReadOnly = true;
            this.dataGridView_Display.RowHeadersVisible = false;
            this.dataGridView_Display.RowTemplate.Resizable = DataGridViewTriState.False;
            this.dataGridView_Display.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Display.Size = new Size(664, 407);
            this.dataGridView_Display.TabIndex = 0;
            this.dataGridView_Display.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView_Display_CellContentClick);
            // 
            // Column_Icon
            // 
            this.Column_Icon.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = "null";
            this.Column_Icon.DefaultCellStyle = dataGridViewCellStyle1;
            this.Column_Icon.FillWeight = 12.28882F;
            this.Column_Icon.HeaderText = "";
            this.Column_Icon.Name = "Column_Icon";
            this.Column_Icon.ReadOnly = true;
            // 
            // Column_FileName
            // 
            this.Column_FileName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_FileName.FillWeight = 101.5229F;
            this.Column_FileName.HeaderText = "File Name";
            this.Column_FileName.Name = "Column_FileName";
            this.Column_FileName.ReadOnly = true;
            // 
            // Column_Size
            // 
            this.Column_Size.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Size.FillWeight = 67.01118F;
            this.Column_Size.HeaderText = "Size(KB)";
            this.Column_Size.Name = "Column_Size";
            this.Column_Size.ReadOnly = true;
            // 
            // Column_FilePath
            // 
            this.Column_FilePath.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_FilePath.FillWeight = 219.1772F;
            this.Column_FilePath.HeaderText = "File Path";
            this.Column_FilePath.Name = "Column_FilePath";
            this.Column_FilePath.ReadOnly = true;
            // 
            // panel_Menu
            // 
            this.panel_Menu.Controls.Add(this.button_RemoveAll);
            this.panel_Menu.Controls.Add(this.button_Remove);
            this.panel_Menu.Controls.Add(this.button_AddFolder);
            this.panel_Menu.Controls.Add(this.button_AddFile);
            this.panel_Menu.Dock = DockStyle.Fill;
            this.panel_Menu.Location = new Point(666, 113);
            this.panel_Menu.Margin = new Padding(0);
            this.panel_Menu.Name = "panel_Menu";
            this.panel_Menu.Size = new Size(117, 407);
            this.panel_Menu.TabIndex = 3;
            // 
            // button_RemoveAll
            // 
            this.button_RemoveAll.Enabled = false;
            this.button_RemoveAll.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.button_RemoveAll.Location = new Point(9, 120);
            this.button_RemoveAll.Name = "button_RemoveAll";
            this.button_RemoveAll.Size = new Size(90, 30);
            this.button_RemoveAll.TabIndex = 3;
            this.button_RemoveAll.Text = "Remove All";
            this.button_RemoveAll.UseVisualStyleBackColor = true;
            this.button_RemoveAll.Click += new EventHandler(this.button_RemoveAll_Click);
            // 
            // button_Remove
            // 
            this.button_Remove.Enabled = false;
            this.button_Remove.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.button_Remove.Location = new Point(9, 81);
            this.button_Remove.Name = "button_Remove";
            this.button_Remove.Size = new Size(90, 30);
            this.button_Remove.TabIndex = 2;
            this.button_Remove.Text = "Remove";
            this.button_Remove.UseVisualStyleBackColor = true;
            this.button_Remove.Click += new EventHandler(this.button_Remove_Click);
            // 
            // button_AddFolder
            // 
            this.button_AddFolder.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.button_AddFolder.Location = new Point(9, 42);
            this.button_AddFolder.Name = "button_AddFolder";
            this.button_AddFolder.Size = new Size(90, 30);
            this.button_AddFolder.TabIndex = 1;
            this.button_AddFolder.Text = "Add Folder";
            this.button_AddFolder.UseVisualStyleBackColor = true;
            this.button_AddFolder.Click += new EventHandler(this.button_AddFolder_Click);
            // 
            // button_AddFile
            // 
            this.button_AddFile.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.button_AddFile.Location = new Point(8, 3);
            this.button_AddFile.Name = "button_AddFile";
            this.button_AddFile.Size = new Size(90, 30);
            this.button_AddFile.TabIndex = 0;
            this.button_AddFile.Text = "Add File(s)";
            this.button_AddFile.UseVisualStyleBackColor = true;
            this.button_AddFile.Click += new EventHandler(this.button_AddFile_Click);
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.BackgroundImage = Resources.Dark_blue_background1;
            this.tableLayoutPanel_MainForm.SetColumnSpan(this.panel_Bottom, 2);
            this.panel_Bottom.Controls.Add(this.button_Next);
            this.panel_Bottom.Dock = DockStyle.Fill;
            this.panel_Bottom.Location = new Point(1, 521);
            this.panel_Bottom.Margin = new Padding(0);
            this.panel_Bottom.Name = "panel_Bottom";
            this.panel_Bottom.Size = new Size(782, 40);
            this.panel_Bottom.TabIndex = 4;
            // 
            // button_Next
            // 
            this.button_Next.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
            this.button_Next.Enabled = false;
            this.button_Next.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.button_Next.Location = new Point(689, 6);
            this.button_Next.Name = "button_Next";
            this.button_Next.Size = new Size(90, 30);
            this.button_Next.TabIndex = 0;
            this.button_Next.Text = "Next";
            this.button_Next.UseVisualStyleBackColor = true;
            this.button_Next.Click += new EventHandler(this.button_Next_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 562);
            this.Controls.Add(this.tableLayoutPanel_MainForm);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new EventHandler(this.MainForm_Load);
            this.tableLayoutPanel_MainForm.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel_GridView.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView_Display)).EndInit();
            this.panel_Menu.ResumeLayout(false);
            this.panel_Bottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
