/*
 * Shows a borderless report of per-file export counts, with a progress bar, a Stop button and a
 * Save Report button. Outside code fills the grid and calls AfterDrivefullSettings to move the
 * progress bar. At exactly 100 percent with a true result, that method swaps Stop for Close and
 * enables Save Report. Stop asks the user to confirm, then calls StopProcess through the main
 * form's presenter. Result_alt_f4 is the shared flag: it lets FormClosing cancel an Alt+F4 close,
 * and Close and Save Report clear it before they close the form. ExportPath must be called before
 * a save, because every destination path in the report is built from the value it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Windows.Forms.VisualStyles;
using System.Text;
using log4net;
using Tools = SysFramework.Tools;

namespace RalviLor.View
{
  /// <summary>
  /// A borderless dialog listing per-file export counts, with a progress bar, a Stop button that is
  /// swapped for Close once stopping is allowed, and a CSV save.
  /// </summary>
  public class ExportReport : Form
  {
    #region Variable

    /// <summary>
    /// Every catch block in the class writes to this single static logger, so all instances share
    /// it.
    /// </summary>
    public static ILog m_objLogFile = LogManager.GetLogger("DisplayExport");
    /// <summary>
    /// This prefixes the log entries written by the Stop, Close and progress handlers.
    /// </summary>
    private string CLASS_NAME = "ExportReport";
    Model.BatchOSTManager m_objBatchOSTManager = null;
    MainForm m_objMainForm = null;
    string m_DestPath = null;
    /// <summary>
    /// This stays null until ExportPath is called. A null value concatenates as empty, so "a.ost"
    /// would give the destination "\a".
    /// </summary>
    string m_ExportPath = null;

    public bool ReturnResult = false;
    /// <summary>
    /// When this is true, FormClosing cancels any close. Alt+F4 sets it, and only the Close and
    /// Save Report handlers clear it.
    /// </summary>
    public bool Result_alt_f4 = false;
    internal bool m_bIsAltF4Clicked = false;
    public bool Result_CloseButton = false;
    /// <summary>
    /// This class only reads the counter, in the Close handler. It never changes it, so its value
    /// comes from callers.
    /// </summary>
    public int m_icounter = 0;
    public bool m_FlagNO = false;

    public string ExportType = null;
    /// <summary>
    /// Because the field is static, every instance sees the same value. Only the exact string "EML"
    /// triggers the mail-count replacement when a report is saved.
    /// </summary>
    public static string m_ExportInto = null;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_DisplayExport;
    private System.Windows.Forms.Panel panel_DisplayGridView;
    private System.Windows.Forms.Panel panel_ProgressBar;
    private System.Windows.Forms.Panel panel_DisplayExportBottom;
    private System.Windows.Forms.Label label1;
    public System.Windows.Forms.ProgressBar progressBar_ExportReport;
    public System.Windows.Forms.DataGridView dataGridView_DisplayExport;
    public System.Windows.Forms.Label label_CurntPer;
    public System.Windows.Forms.Button button_Stop;
    public System.Windows.Forms.Button btn_Close;
    private SysFramework.Tools.SysPanel.SysPanel sysPanel1;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.OpenFileDialog FileDialog;
    public System.Windows.Forms.Button button_DisplayReport;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_FileName;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Mail;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Calendar;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Contact;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Task;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Journal;

    #endregion Variable

    #region Functions

    /// <summary>
    /// The main form is kept so Stop can reach the batch manager through its presenter.
    /// </summary>
    public ExportReport(MainForm p_objMainForm)
    {
      InitializeComponent();
      m_objMainForm = p_objMainForm;
    }

    private void button_Stop_Click(object sender, EventArgs e)
    {
      const string METHOD_NAME = "button_Stop_Click";

      try
      {
        // Any answer other than Yes leaves the buttons and the export untouched.
        if (Tools.SysUtil.ShowAlert("PrinoVex Batch OST Converter", "Are you sure you want to stop the export process?", Tools.Choice.YesNo, Tools.IconType.Question) == DialogResult.Yes)
        {
          // The buttons swap to Close only when StopProcess reports success. Otherwise Stop stays
          // available.
          if (m_objMainForm.m_objMainFormPresenter.m_objBatchOSTManager.StopProcess())
          {
            button_Stop.Enabled = false;
            button_Stop.Visible = false;
            btn_Close.Visible = true;
            btn_Close.Enabled = true;
          }
        }
      }
      catch (Exception ex)
      {
        // An exception from the prompt or from reaching StopProcess is logged and swallowed, so
        // the buttons keep their current state.
        m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, ex);
      }
    }

    /// <summary>
    /// This runs before the focused control handles the key, so Alt+F4 is caught here wherever the
    /// focus is.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Returning false lets Alt+F4 continue through normal key handling, which raises
      // FormClosing. The window then stays open only because the flag was set above.
      if (keyData == (Keys.F4 | Keys.Alt))
      {
        Result_alt_f4 = true;
        // The handler ignores its arguments, so Alt+F4 shows the same stop prompt whether or not
        // Stop is still visible.
        button_Stop_Click(button_Stop, new EventArgs());
      }
      return false;
    }

    public delegate void Stop_alt_f4();
    public event Stop_alt_f4 EventCloseExportForm;

    private void btn_Close_Click(object sender, EventArgs e)
    {
      const string METHOD_NAME = "btn_Close_Click";
      try
      {
        // The confirmation only appears while m_icounter is 0 or 1. For higher values the click
        // does nothing.
        if (m_icounter <= 1)
        {
          if (Tools.SysUtil.ShowAlert("PrinoVex Batch OST Converter", "Do you want to close the export report? Click Yes to close or No to continue.", Tools.Choice.YesNo, Tools.IconType.Question) == DialogResult.Yes)
          {
            btn_Close.Visible = false;
            btn_Close.Enabled = false;
            button_Stop.Enabled = true;
            button_Stop.Visible = true;
            // Save Report stays disabled until AfterDrivefullSettings enables it again at 100
            // percent.
            button_DisplayReport.Enabled = false;

            // The flag is cleared before Close, because FormClosing would otherwise cancel this
            // close.
            Result_alt_f4 = false;
            this.Close();

            // The grid, progress bar and percent label are reset after Close, so the dialog starts
            // empty if the same instance is shown again.
            dataGridView_DisplayExport.Rows.Clear();
            dataGridView_DisplayExport.Refresh();
            progressBar_ExportReport.Value = 0;
            label_CurntPer.Text = 0.ToString() + " % ";
          }
        }
      }
      catch (Exception ex)
      {
        // Errors are logged only. The user sees no message, and the dialog keeps whatever state it
        // had reached.
        m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, ex);
      }
    }

    private void button_DisplayReport_Click(object sender, EventArgs e)
    {
      try
      {
        SaveFileDialog saveFileDialog1 = new SaveFileDialog();
        saveFileDialog1.FileName = "";
        saveFileDialog1.DefaultExt = ".csv";
        saveFileDialog1.Filter = "CSV Files (*.csv)|*.csv";
        // Cancel does nothing, so the dialog stays open with its data and the user can try again.
        if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
        {

        }
        else
        {
          // A dialog that returns OK with no file name writes nothing.
          if (saveFileDialog1.FileName == "")
            return;
          string path = saveFileDialog1.FileName;
          StringBuilder sb = new StringBuilder();
          string Destpath = null;
          // The header has seven columns: the six grid columns plus a destination path built from
          // ExportPath.
          sb.AppendLine("Mailbox Name,Mails,Calender,Contacts,Tasks,Journal,Destination Path");
          // The designer sets AllowUserToAddRows to false, so Rows holds no empty new-row entry
          // with null cells.
          foreach (DataGridViewRow row in dataGridView_DisplayExport.Rows)
          {
            // An empty cell makes ToString throw. The catch below logs it, tells the user, and no
            // file is written.
            string foname = row.Cells[0].Value.ToString();
            // This also drops any directory part, so "D:\data\a.ost" becomes "a".
            foname = Path.GetFileNameWithoutExtension(foname);
            // The destination is the export path plus the file name without its extension. For
            // example, "C:\Out" with "a.ost" gives "C:\Out\a".
            Destpath = m_ExportPath + "\\" + foname;

            // The first report column keeps the cell text as it stands, extension included.
            string name = row.Cells[0].Value.ToString();
            // For EML output, every row's mail cell is overwritten with the single
            // WriterManager.m_emlfileCount total, so all rows show the same figure in the grid and
            // the report.
            if (m_ExportInto != null && m_ExportInto.Equals("EML"))
            {
              // This writes into the grid itself, so the replaced count stays visible until the
              // grid is cleared.
              row.Cells[1].Value = Model.WriterManager.m_emlfileCount.ToString();
            }
            string mail = row.Cells[1].Value.ToString();
            string calender = row.Cells[2].Value.ToString();
            string contact = row.Cells[3].Value.ToString();
            string tasks = row.Cells[4].Value.ToString();
            string journals = row.Cells[5].Value.ToString();
            string dpath = Destpath;

            // A name or path with a comma is quoted, so it stays in its column.
            Func<string, string> csv = v => v.Contains(",") ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;
            // Only the name and the path go through csv. For example, a,b.ost is written as
            // "a,b.ost" in quotes, with any quote inside doubled. The counts are written as they
            // stand.
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6}", csv(name), mail, calender, contact, tasks, journals, csv(dpath));
            // AppendFormat adds no line break, so this call ends each row.
            sb.AppendLine();
          }
          // The dialog closes and resets only after the file is written. A write failure goes to
          // the catch and leaves the dialog as it was.
          File.WriteAllText(path, sb.ToString());
          // The flag is cleared before Close, as the Close button does, because FormClosing
          // would otherwise cancel this close.
          Result_alt_f4 = false;
          // Closing comes before the reset here too, matching the Close handler.
          this.Close();
          btn_Close.Visible = false;
          btn_Close.Enabled = false;
          button_Stop.Enabled = true;
          button_Stop.Visible = true;
          dataGridView_DisplayExport.Rows.Clear();
          dataGridView_DisplayExport.Refresh();
          progressBar_ExportReport.Value = 0;
          label_CurntPer.Text = 0.ToString() + " % ";
          // A second save needs AfterDrivefullSettings to enable the button again.
          button_DisplayReport.Enabled = false;
        }
      }
      catch (Exception exp)
      {
        m_objLogFile.Error("StatusReport class : btnOk_Click() : " + exp.Message);
        m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
        // The exception message is shown to the user as well as logged.
        Tools.SysUtil.ShowAlert("PrinoVex Batch OST Converter", "The report could not be saved. " + exp.Message, Tools.Choice.Ok, Tools.IconType.ERROR);
      }
    }

    /// <summary>
    /// This writes the same column layout as the Save Report handler, then opens the file with the
    /// program registered for its type.
    /// </summary>
    private void exportToCSV(string p_strPathToSave)
    {
      try
      {
        // Values are joined as they stand, with no quoting and no EML mail-count replacement.
        TextWriter tw = new StreamWriter(p_strPathToSave);
        tw.WriteLine("Mailbox Name,Mails,Calender,Contacts,Tasks,Journal,Destination Path");
        foreach (DataGridViewRow row in dataGridView_DisplayExport.Rows)
        {
          string foname = row.Cells[0].Value.ToString();
          foname = Path.GetFileNameWithoutExtension(foname);
          string Destpath = m_ExportPath + "\\" + foname;

          tw.WriteLine(row.Cells[0].Value.ToString() + "," + row.Cells[1].Value.ToString() + "," + row.Cells[2].Value.ToString() + "," + row.Cells[3].Value.ToString() + "," + row.Cells[4].Value.ToString() + "," + row.Cells[5].Value.ToString() + "," + Destpath);
        }

        tw.Close();

        System.Diagnostics.Process.Start(p_strPathToSave);
      }
      catch (Exception exp)
      {
        m_objLogFile.Error("ExportReport class : exportToCSV() : " + exp.Message);
        m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
      }
    }

    /// <summary>
    /// This handler runs for every close, including those started by Close(), so the flag alone
    /// decides whether the form stays open.
    /// </summary>
    private void ExportReport_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Alt+F4 sets Result_alt_f4 first, so the close it starts is cancelled here and the stop
      // prompt decides instead. Any code that calls Close must clear the flag before calling it.
      e.Cancel = Result_alt_f4;
    }

    /// <summary>
    /// This must be called before saving a report, since every destination path column is built
    /// from this value.
    /// </summary>
    public void ExportPath(string p_DestPath)
    {
      try
      {
        // The value is stored without any check, so null or empty paths are accepted.
        m_ExportPath = p_DestPath;
      }
      catch (Exception exp)
      {
        m_objLogFile.Error("ExportReport class : ExportPath() : " + exp.Message);
        m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
      }
    }

    /// <summary>
    /// Each call moves only the progress bar. label_CurntPer is not updated here.
    /// </summary>
    public void AfterDrivefullSettings(float p_Percent, bool p_Result)
    {
      const string METHOD_NAME = "AfterDrivefullSettings";
      // The cast truncates, so 99.7 becomes 99. ProgressBar throws for values outside
      // Minimum..Maximum (0..100 by default), and this line runs outside the try.
      progressBar_ExportReport.Value = (int)p_Percent;
      // Close and Save Report are enabled only when the percent reaches exactly 100 and p_Result
      // is true.
      if (p_Percent == 100 && p_Result)
      {
        try
        {
          // If the alert throws, the buttons stay as they were, because the swap follows it inside
          // the same try.
          Tools.SysUtil.ShowAlert(Classes.MessageClass.strAppName, "", "Export process stopped.", Tools.Choice.OK, Tools.IconType.Info);
          button_Stop.Enabled = false;
          button_Stop.Visible = false;
          btn_Close.Enabled = true;
          btn_Close.Visible = true;
          button_DisplayReport.Enabled = true;
        }
        catch (Exception ex)
        {
          m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, ex);
        }
      }
    }
    #endregion Functions

    #region Windows Form Designer generated code

    /// <summary>
    /// Only the components container is disposed here. Child controls are disposed by the base
    /// Form.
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
    /// This builds four rows: a 30-pixel movable header, the grid filling the remaining space, then
    /// 40-pixel rows for the progress bar and the buttons. Stop and Close sit almost on top of each
    /// other, so the handlers show only one of them at a time. Close starts hidden and disabled,
    /// and Save Report starts disabled. The grid columns are read-only and cannot be sorted, so
    /// rows keep the order in which they were added.
    /// </summary>
    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportReport));
      this.tableLayoutPanel_DisplayExport = new System.Windows.Forms.TableLayoutPanel();
      this.panel_DisplayGridView = new System.Windows.Forms.Panel();
      this.dataGridView_DisplayExport = new System.Windows.Forms.DataGridView();
      this.panel_ProgressBar = new System.Windows.Forms.Panel();
      this.label_CurntPer = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.progressBar_ExportReport = new System.Windows.Forms.ProgressBar();
      this.panel_DisplayExportBottom = new System.Windows.Forms.Panel();
      this.button_DisplayReport = new System.Windows.Forms.Button();
      this.btn_Close = new System.Windows.Forms.Button();
      this.button_Stop = new System.Windows.Forms.Button();
      this.sysPanel1 = new SysFramework.Tools.SysPanel.SysPanel();
      this.label2 = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.FileDialog = new System.Windows.Forms.OpenFileDialog();
      this.Column_FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Mail = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Calendar = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Contact = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Task = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Journal = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.tableLayoutPanel_DisplayExport.SuspendLayout();
      this.panel_DisplayGridView.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DisplayExport)).BeginInit();
      this.panel_ProgressBar.SuspendLayout();
      this.panel_DisplayExportBottom.SuspendLayout();
      this.sysPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // tableLayoutPanel_DisplayExport
      // 
      this.tableLayoutPanel_DisplayExport.ColumnCount = 1;
      this.tableLayoutPanel_DisplayExport.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel_DisplayExport.Controls.Add(this.panel_DisplayGridView, 0, 1);
      this.tableLayoutPanel_DisplayExport.Controls.Add(this.panel_ProgressBar, 0, 2);
      this.tableLayoutPanel_DisplayExport.Controls.Add(this.panel_DisplayExportBottom, 0, 3);
      this.tableLayoutPanel_DisplayExport.Controls.Add(this.sysPanel1, 0, 0);
      this.tableLayoutPanel_DisplayExport.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel_DisplayExport.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel_DisplayExport.Name = "tableLayoutPanel_DisplayExport";
      this.tableLayoutPanel_DisplayExport.RowCount = 4;
      this.tableLayoutPanel_DisplayExport.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
      this.tableLayoutPanel_DisplayExport.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel_DisplayExport.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
      this.tableLayoutPanel_DisplayExport.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
      this.tableLayoutPanel_DisplayExport.Size = new System.Drawing.Size(756, 383);
      this.tableLayoutPanel_DisplayExport.TabIndex = 0;
      // 
      // panel_DisplayGridView
      // 
      this.panel_DisplayGridView.Controls.Add(this.dataGridView_DisplayExport);
      this.panel_DisplayGridView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel_DisplayGridView.Location = new System.Drawing.Point(0, 30);
      this.panel_DisplayGridView.Margin = new System.Windows.Forms.Padding(0);
      this.panel_DisplayGridView.Name = "panel_DisplayGridView";
      this.panel_DisplayGridView.Size = new System.Drawing.Size(756, 273);
      this.panel_DisplayGridView.TabIndex = 1;
      // 
      // dataGridView_DisplayExport
      // 
      this.dataGridView_DisplayExport.AllowUserToAddRows = false;
      this.dataGridView_DisplayExport.AllowUserToDeleteRows = false;
      this.dataGridView_DisplayExport.AllowUserToResizeRows = false;
      this.dataGridView_DisplayExport.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dataGridView_DisplayExport.BackgroundColor = System.Drawing.Color.White;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridView_DisplayExport.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.dataGridView_DisplayExport.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView_DisplayExport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_FileName,
            this.Column_Mail,
            this.Column_Calendar,
            this.Column_Contact,
            this.Column_Task,
            this.Column_Journal});
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridView_DisplayExport.DefaultCellStyle = dataGridViewCellStyle2;
      this.dataGridView_DisplayExport.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dataGridView_DisplayExport.Location = new System.Drawing.Point(0, 0);
      this.dataGridView_DisplayExport.Name = "dataGridView_DisplayExport";
      this.dataGridView_DisplayExport.RowHeadersVisible = false;
      this.dataGridView_DisplayExport.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
      this.dataGridView_DisplayExport.Size = new System.Drawing.Size(756, 273);
      this.dataGridView_DisplayExport.TabIndex = 0;
      // 
      // panel_ProgressBar
      // 
      this.panel_ProgressBar.Controls.Add(this.label_CurntPer);
      this.panel_ProgressBar.Controls.Add(this.label1);
      this.panel_ProgressBar.Controls.Add(this.progressBar_ExportReport);
      this.panel_ProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel_ProgressBar.Location = new System.Drawing.Point(0, 303);
      this.panel_ProgressBar.Margin = new System.Windows.Forms.Padding(0);
      this.panel_ProgressBar.Name = "panel_ProgressBar";
      this.panel_ProgressBar.Size = new System.Drawing.Size(756, 40);
      this.panel_ProgressBar.TabIndex = 2;
      // 
      // label_CurntPer
      // 
      this.label_CurntPer.AutoSize = true;
      this.label_CurntPer.Location = new System.Drawing.Point(702, 14);
      this.label_CurntPer.Name = "label_CurntPer";
      this.label_CurntPer.Size = new System.Drawing.Size(0, 13);
      this.label_CurntPer.TabIndex = 2;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(5, 13);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(105, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "Progress Report :";
      // 
      // progressBar_ExportReport
      // 
      this.progressBar_ExportReport.Location = new System.Drawing.Point(111, 8);
      this.progressBar_ExportReport.Name = "progressBar_ExportReport";
      this.progressBar_ExportReport.Size = new System.Drawing.Size(582, 23);
      this.progressBar_ExportReport.TabIndex = 0;
      // 
      // panel_DisplayExportBottom
      // 
      this.panel_DisplayExportBottom.BackgroundImage = global::RalviLor.Properties.Resources.Section_Bottom;
      this.panel_DisplayExportBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.panel_DisplayExportBottom.Controls.Add(this.button_DisplayReport);
      this.panel_DisplayExportBottom.Controls.Add(this.btn_Close);
      this.panel_DisplayExportBottom.Controls.Add(this.button_Stop);
      this.panel_DisplayExportBottom.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel_DisplayExportBottom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.panel_DisplayExportBottom.Location = new System.Drawing.Point(0, 343);
      this.panel_DisplayExportBottom.Margin = new System.Windows.Forms.Padding(0);
      this.panel_DisplayExportBottom.Name = "panel_DisplayExportBottom";
      this.panel_DisplayExportBottom.Size = new System.Drawing.Size(756, 40);
      this.panel_DisplayExportBottom.TabIndex = 3;
      // 
      // button_DisplayReport
      // 
      this.button_DisplayReport.Enabled = false;
      this.button_DisplayReport.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.button_DisplayReport.Location = new System.Drawing.Point(266, 8);
      this.button_DisplayReport.Name = "button_DisplayReport";
      this.button_DisplayReport.Size = new System.Drawing.Size(90, 23);
      this.button_DisplayReport.TabIndex = 2;
      this.button_DisplayReport.Text = "Save Report";
      this.button_DisplayReport.UseVisualStyleBackColor = true;
      this.button_DisplayReport.Click += new System.EventHandler(this.button_DisplayReport_Click);
      // 
      // btn_Close
      // 
      this.btn_Close.Enabled = false;
      this.btn_Close.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btn_Close.Location = new System.Drawing.Point(390, 8);
      this.btn_Close.Name = "btn_Close";
      this.btn_Close.Size = new System.Drawing.Size(90, 23);
      this.btn_Close.TabIndex = 1;
      this.btn_Close.Text = "Close";
      this.btn_Close.UseVisualStyleBackColor = true;
      this.btn_Close.Visible = false;
      this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
      // 
      // button_Stop
      // 
      this.button_Stop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.button_Stop.Location = new System.Drawing.Point(391, 8);
      this.button_Stop.Name = "button_Stop";
      this.button_Stop.Size = new System.Drawing.Size(90, 23);
      this.button_Stop.TabIndex = 0;
      this.button_Stop.Text = "Stop";
      this.button_Stop.UseVisualStyleBackColor = true;
      this.button_Stop.Click += new System.EventHandler(this.button_Stop_Click);
      // 
      // sysPanel1
      // 
      this.sysPanel1.BackgroundImage = global::RalviLor.Properties.Resources.sectionheader;
      this.sysPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.sysPanel1.Controls.Add(this.label2);
      this.sysPanel1.Controls.Add(this.pictureBox1);
      this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.sysPanel1.DoubleBuffer = false;
      this.sysPanel1.IsCurledEdge = false;
      this.sysPanel1.Location = new System.Drawing.Point(0, 0);
      this.sysPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.sysPanel1.Movable = true;
      this.sysPanel1.Name = "sysPanel1";
      this.sysPanel1.PanelBorderColor = default(SysFramework.Tools.SysPanel.SysPanel.BorderColor);
      this.sysPanel1.Size = new System.Drawing.Size(756, 30);
      this.sysPanel1.TabIndex = 4;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.ForeColor = System.Drawing.Color.White;
      this.label2.Location = new System.Drawing.Point(34, 10);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(75, 13);
      this.label2.TabIndex = 1;
      this.label2.Text = "Export Report";
      // 
      // pictureBox1
      // 
      this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
      this.pictureBox1.BackgroundImage = global::RalviLor.Properties.Resources.MAINICON;
      this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.pictureBox1.Location = new System.Drawing.Point(8, 4);
      this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(21, 23);
      this.pictureBox1.TabIndex = 0;
      this.pictureBox1.TabStop = false;
      // 
      // FileDialog
      // 
      this.FileDialog.CheckFileExists = false;
      this.FileDialog.DereferenceLinks = false;
      this.FileDialog.FileName = "SaveFileDialog";
      this.FileDialog.Multiselect = true;
      this.FileDialog.ReadOnlyChecked = true;
      this.FileDialog.SupportMultiDottedExtensions = true;
      // 
      // Column_FileName
      // 
      this.Column_FileName.HeaderText = "File Name";
      this.Column_FileName.Name = "Column_FileName";
      this.Column_FileName.ReadOnly = true;
      this.Column_FileName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Mail
      // 
      this.Column_Mail.HeaderText = "Mail";
      this.Column_Mail.Name = "Column_Mail";
      this.Column_Mail.ReadOnly = true;
      this.Column_Mail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Calendar
      // 
      this.Column_Calendar.HeaderText = "Calendar";
      this.Column_Calendar.Name = "Column_Calendar";
      this.Column_Calendar.ReadOnly = true;
      this.Column_Calendar.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Contact
      // 
      this.Column_Contact.HeaderText = "Contact";
      this.Column_Contact.Name = "Column_Contact";
      this.Column_Contact.ReadOnly = true;
      this.Column_Contact.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Task
      // 
      this.Column_Task.HeaderText = "Task";
      this.Column_Task.Name = "Column_Task";
      this.Column_Task.ReadOnly = true;
      this.Column_Task.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Journal
      // 
      this.Column_Journal.HeaderText = "Journal";
      this.Column_Journal.Name = "Column_Journal";
      this.Column_Journal.ReadOnly = true;
      this.Column_Journal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // ExportReport
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(756, 383);
      this.Controls.Add(this.tableLayoutPanel_DisplayExport);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ExportReport";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "ExportReport";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportReport_FormClosing);
      this.tableLayoutPanel_DisplayExport.ResumeLayout(false);
      this.panel_DisplayGridView.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DisplayExport)).EndInit();
      this.panel_ProgressBar.ResumeLayout(false);
      this.panel_ProgressBar.PerformLayout();
      this.panel_DisplayExportBottom.ResumeLayout(false);
      this.sysPanel1.ResumeLayout(false);
      this.sysPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
