/*
 * Builds the export-target radio buttons from ExportAsText and keeps m_objExportAs in step with
 * the checked one, disabling the naming list for both PST targets. The radio index is cast
 * straight to OperationParam.ExportAs, so the order of ExportAsText must match that enum.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RalviLor.Classes;
using SysFramework.Tools;

namespace RalviLor.View
{
    /// <summary>
    /// Asks for the export target, the naming convention of the files (EML, MSG, PDF) and the
    /// destination folder. Convert sets the m_ fields and m_BtnConvrt, then closes.
    /// </summary>
    public class ExportForm : Form
    {
        /// <summary>
        /// The conventions of WriterManager.SelectNamingConvention, by index.
        /// </summary>
        public static readonly string[] NamingConventions = {
            "Subject", "Subject_DD_MM_YYYY", "From_Subject_YYYY_MM_DD", "DD_MM_YYYY_From_Subject",
            "YYYY_MM_DD_From_Subject", "MM_DD_YYYY_Subject_From", "YYYY_MM_DD_Subject", "Auto Increment (1, 2, 3 ...)" };

        /// <summary>
        /// Laid out two per row: index i goes to column i % 2 and row i / 2. The fifth entry, PDF
        /// (i = 4), therefore lands in column 0 of row 2, at y = 22 + 2 * 28 = 78.
        /// </summary>
        private static readonly string[] ExportAsText = {
            "PST (with Outlook)", "PST (without Outlook)", "EML", "MSG", "PDF" };

        public OperationParam.ExportAs m_objExportAs = OperationParam.ExportAs.EML;
        public string m_strNamingConvention = null;
        public int m_ConventionIndex = 0;
        public string m_strDestFoldPath = null;
        /// <summary>
        /// Stays false when the form is closed by Cancel or its close box; only Convert with an
        /// existing destination sets it.
        /// </summary>
        public bool m_BtnConvrt = false;

        private RadioButton[] m_arrExportAs = new RadioButton[ExportAsText.Length];
        public ComboBox comboBox_NamingConvention;
        public TextBox textBox_Destination;
        private Button button_Browse;
        public Button button_Convert;
        private Button button_Cancel;

        public ExportForm(MainForm p_objMainForm, bool p_IsDemoVersion)
        {
            InitializeComponent(p_IsDemoVersion);
        }

        /// <summary>
        /// EML is checked only after comboBox_NamingConvention exists, because checking it raises
        /// CheckedChanged, which sets m_objExportAs and the list's Enabled state.
        /// </summary>
        private void InitializeComponent(bool p_IsDemoVersion)
        {
            Text = MessageClass.strAppName + " - Export";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Font = new Font("Tahoma", 8.25F);
            ClientSize = new Size(460, 300);

            GroupBox groupBox_ExportAs = new GroupBox();
            groupBox_ExportAs.Text = "Export As";
            groupBox_ExportAs.SetBounds(12, 10, 436, 110);
            for (int i = 0; i < ExportAsText.Length; i++)
            {
                m_arrExportAs[i] = new RadioButton();
                m_arrExportAs[i].Text = ExportAsText[i];
                m_arrExportAs[i].SetBounds(14 + (i % 2) * 210, 22 + (i / 2) * 28, 200, 24);
                m_arrExportAs[i].CheckedChanged += new EventHandler(radioButton_ExportAs_CheckedChanged);
                groupBox_ExportAs.Controls.Add(m_arrExportAs[i]);
            }

            Label label_Naming = new Label();
            label_Naming.Text = "Naming Convention";
            label_Naming.SetBounds(12, 136, 130, 20);
            comboBox_NamingConvention = new ComboBox();
            comboBox_NamingConvention.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_NamingConvention.Items.AddRange(NamingConventions);
            comboBox_NamingConvention.SelectedIndex = 0;
            comboBox_NamingConvention.SetBounds(150, 132, 298, 22);

            Label label_Destination = new Label();
            label_Destination.Text = "Destination Folder";
            label_Destination.SetBounds(12, 176, 130, 20);
            textBox_Destination = new TextBox();
            textBox_Destination.SetBounds(150, 172, 216, 22);
            button_Browse = new Button();
            button_Browse.Text = "Browse...";
            button_Browse.SetBounds(372, 170, 76, 26);
            button_Browse.Click += new EventHandler(button_Browse_Click);

            Label label_Demo = new Label();
            label_Demo.Text = p_IsDemoVersion ? "Demo version: at most 25 items of each folder are exported." : "";
            label_Demo.ForeColor = Color.DarkRed;
            label_Demo.SetBounds(12, 214, 436, 20);

            button_Convert = new Button();
            button_Convert.Text = "Convert";
            button_Convert.SetBounds(276, 258, 84, 28);
            button_Convert.Click += new EventHandler(button_Convert_Click);
            button_Cancel = new Button();
            button_Cancel.Text = "Cancel";
            button_Cancel.SetBounds(366, 258, 84, 28);
            button_Cancel.Click += delegate { Close(); };

            Controls.AddRange(new Control[] { groupBox_ExportAs, label_Naming, comboBox_NamingConvention, label_Destination,
                textBox_Destination, button_Browse, label_Demo, button_Convert, button_Cancel });
            m_arrExportAs[(int)OperationParam.ExportAs.EML].Checked = true;
        }

        /// <summary>
        /// File names follow a convention only for EML, MSG and PDF.
        /// </summary>
        private void radioButton_ExportAs_CheckedChanged(object sender, EventArgs e)
        {
            int iIndex = Array.IndexOf(m_arrExportAs, sender);
            // CheckedChanged also fires for the button losing its check, so only the newly checked
            // one updates the target.
            if (((RadioButton)sender).Checked)
            {
                m_objExportAs = (OperationParam.ExportAs)iIndex;
                comboBox_NamingConvention.Enabled = m_objExportAs != OperationParam.ExportAs.PST_WithOutlook
                    && m_objExportAs != OperationParam.ExportAs.PST_WithoutOutlook;
            }
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
            {
                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    textBox_Destination.Text = objDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// An empty or missing destination is refused and the form stays open.
        /// </summary>
        private void button_Convert_Click(object sender, EventArgs e)
        {
            string strDest = textBox_Destination.Text.Trim();
            if (strDest.Length == 0 || !Directory.Exists(strDest))
            {
                SysUtil.ShowAlert(MessageClass.strAppName, "Please select an existing destination folder.", Choice.Ok, IconType.Warning);
                return;
            }
            m_strDestFoldPath = strDest;
            // Index and text are read even when the list is disabled for PST. They then hold the
            // last selection, which by default is the first convention.
            m_ConventionIndex = comboBox_NamingConvention.SelectedIndex;
            m_strNamingConvention = comboBox_NamingConvention.Text;
            m_BtnConvrt = true;
            Close();
        }
    }
}
