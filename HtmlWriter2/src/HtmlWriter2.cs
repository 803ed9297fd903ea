using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace HtmlWriter2
{
    public abstract class HtmlWriter2 : IWriter
    {
        #region Variable Declaration

        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;

        public event ExportFileNameChanged onExportFileNameChanged;

        public bool m_blDiskFullContinue;

        #endregion Variable Declaration

        /// <summary>
        /// Raises OnExportSuccess for an exported item
        /// </summary>
        /// <param name="p_Info">Information about the exported item</param>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            // Each Raise method checks for subscribers first, so raising with no handlers attached
            // does nothing and does not throw.
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// Raises OnExportFailure for an item that could not be exported
        /// </summary>
        /// <param name="p_Info">Information about the failed item</param>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        /// <summary>
        /// Raises OnExportDriveFull when the destination drive is full
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        /// <summary>
        /// Raises onExportFileNameChanged when an exported file was renamed
        /// </summary>
        /// <param name="p_objEptFileInfo">Information about the renamed file</param>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
            {
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }


        #region IWriter Members

        /// <summary>
        /// When true, a failed save is tried once more and the flag is handed to the converter as
        /// its disk-full setting.
        /// </summary>
        public bool DiskFullContinue
        {
            get
            {
                return m_blDiskFullContinue;
            }
            set
            {
                m_blDiskFullContinue = value;
            }
        }

        public abstract bool AddFolder(Folder p_objFolder);

        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);


        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        public abstract Guid GetWriterID();

        public abstract void Release();

        #endregion

    }
}
