/*
 * Base class for the PST writers. It holds the IWriter events, with public methods that raise each
 * one only when a handler is attached, a DiskFullContinue flag that nothing here reads, and an
 * exception log named "PSTWriter". Subclasses write folders and single items, give the writer id
 * and release their resources.
 */
using System;
using TORTEZA.Logger;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PSTWriter
{
    /// <summary>
    /// Base of the PST writers: the IWriter events and their Raise methods, the disk-full flag
    /// and the log.
    /// </summary>
    public abstract class PSTWriter : IWriter
    {
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;

        protected ExceptionLogger m_objLogFile = new ExceptionLogger("PSTWriter");

        public bool DiskFullContinue { get; set; }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        public abstract bool AddFolder(Folder p_objFolder);

        /// <summary>
        /// Batch adds throw NotSupportedException; items have to be written one at a time through
        /// AddItem.
        /// </summary>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        public abstract Guid GetWriterID();

        public abstract void Release();
    }
}
