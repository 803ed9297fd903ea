/*
 * A modal dialog that picks one source of .ost files, either a folder or a CSV file. The checked
 * radio button decides which browse dialog opens and which existence test OK applies. After the
 * form closes, the caller reads m_ISFolderSelected and then whichever of the two path fields was
 * set.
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
    /// Chooses a folder whose .ost files are added, or a CSV file listing .ost paths.
    /// </summary>
    public class AddFileForm : Form
    {
        /// <summary>
        /// True once OK accepts a path, for a CSV file as well as for a folder. It stays false
        /// after Cancel or any other way of closing the window.
        /// </summary>
        public bool m_ISFolderSelected = false;
        /// <summary>
        /// Set only when OK is pressed with the folder option checked, and m_strCSVFilePath then
        /// stays null; the CSV option works the other way round.
        /// </summary>
        public string m_strFolderPath = null;
        public string m_strCSVFilePath = null;

        /// <summary>
        /// The two radio buttons share the form as parent, so checking one unchecks the other.
        /// </summary>
        public RadioButton radioButton_Folder;
        public RadioButton radioButton_CSV;
        public TextBox textBox_Path;
        private Button button_Browse;
        public Button button_OK;
        private Button button_Cancel;

        public AddFileForm()
        {
            Text = MessageClass.strAppName + " - Add Folder";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Font = new Font("Tahoma", 8.25F);
            ClientSize = new Size(440, 150);

            radioButton_Folder = new RadioButton();
            radioButton_Folder.Text = "Folder with .ost files";
            radioButton_Folder.Checked = true;
            radioButton_Folder.SetBounds(12, 12, 200, 24);
            radioButton_CSV = new RadioButton();
            radioButton_CSV.Text = "CSV file listing .ost files";
            radioButton_CSV.SetBounds(220, 12, 210, 24);
            textBox_Path = new TextBox();
            textBox_Path.SetBounds(12, 54, 334, 22);
            button_Browse = new Button();
            button_Browse.Text = "Browse...";
            button_Browse.SetBounds(352, 52, 76, 26);
            button_Browse.Click += new EventHandler(button_Browse_Click);
            button_OK = new Button();
            button_OK.Text = "OK";
            button_OK.SetBounds(256, 108, 84, 28);
            button_OK.Click += new EventHandler(button_OK_Click);
            button_Cancel = new Button();
            button_Cancel.Text = "Cancel";
            button_Cancel.SetBounds(346, 108, 84, 28);
            button_Cancel.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { radioButton_Folder, radioButton_CSV, textBox_Path, button_Browse, button_OK, button_Cancel });
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            // The text box is filled for whichever option is checked now. Switching the option
            // afterwards leaves the text as it is, and OK tests it against the option checked at
            // that moment.
            if (radioButton_Folder.Checked)
            {
                using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
                {
                    if (objDialog.ShowDialog() == DialogResult.OK) textBox_Path.Text = objDialog.SelectedPath;
                }
            }
            else
            {
                using (OpenFileDialog objDialog = new OpenFileDialog())
                {
                    objDialog.Filter = "CSV Files (*.csv)|*.csv";
                    if (objDialog.ShowDialog() == DialogResult.OK) textBox_Path.Text = objDialog.FileName;
                }
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            string strPath = textBox_Path.Text.Trim();
            // Only existence is checked: for the CSV option any existing file passes, whatever its
            // extension. A blank path fails both tests and keeps the form open.
            if (radioButton_Folder.Checked ? !Directory.Exists(strPath) : !File.Exists(strPath))
            {
                SysUtil.ShowAlert(MessageClass.strAppName, "Please select an existing " + (radioButton_Folder.Checked ? "folder." : "CSV file."), Choice.Ok, IconType.Warning);
                return;
            }
            if (radioButton_Folder.Checked)
            {
                m_strFolderPath = strPath;
            }
            else
            {
                m_strCSVFilePath = strPath;
            }
            // Set after the path field, so a caller that sees it true finds exactly one path
            // filled.
            m_ISFolderSelected = true;
            Close();
        }
    }
}
