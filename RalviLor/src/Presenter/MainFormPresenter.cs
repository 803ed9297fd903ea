using System;
using System.IO;
using RalviLor.Model;
using RalviLor.Properties;
using RalviLor.View;

namespace RalviLor.Presenter
{
    /// <summary>
    /// Fills the main window's file grid and starts the export through the BatchOSTManager.
    /// </summary>
    public class MainFormPresenter
    {
        private MainForm m_objMainForm = null;
        public BatchOSTManager m_objBatchOSTManager = null;

        public MainFormPresenter(MainForm p_objMainForm, ExportReport p_objDisplayExport, bool p_IsDemoVersion)
        {
            m_objMainForm = p_objMainForm;
            m_objBatchOSTManager = new BatchOSTManager(p_objMainForm, p_objDisplayExport, p_IsDemoVersion);
        }

        /// <summary>
        /// Adds a row: icon, file name, size in KB, full path.
        /// </summary>
        public void AddFile(string p_strFilePath)
        {
            FileInfo objFile = new FileInfo(p_strFilePath);
            m_objMainForm.dataGridView_Display.Rows.Add(Resources.MAINICON, objFile.Name, (objFile.Length / 1024).ToString(), objFile.FullName);
        }

        /// <summary>
        /// Adds every .ost file directly in the folder.
        /// </summary>
        public void AddFolder(string p_strFolderPath)
        {
            foreach (string strFile in Directory.GetFiles(p_strFolderPath))
            {
                if (IsOstFile(strFile))
                {
                    AddFile(strFile);
                }
            }
        }

        /// <summary>
        /// Adds each existing .ost file that the CSV lists, one or more paths a line.
        /// </summary>
        public void AddCSVFile(string p_strCSVFilePath)
        {
            foreach (string strLine in File.ReadAllLines(p_strCSVFilePath))
            {
                foreach (string strField in strLine.Split(','))
                {
                    string strPath = strField.Trim().Trim('"').Trim();
                    if (IsOstFile(strPath) && File.Exists(strPath))
                    {
                        AddFile(strPath);
                    }
                }
            }
        }

        public void StartExport(string p_strExportAs, string p_strNamingConvention, string p_strDestFolder, int p_iConventionIndex)
        {
            m_objBatchOSTManager.Export(p_strExportAs, p_strNamingConvention, p_strDestFolder, p_iConventionIndex);
        }

        private static bool IsOstFile(string p_strPath)
        {
            return p_strPath.EndsWith(".ost", StringComparison.OrdinalIgnoreCase);
        }
    }
}
