using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
    public delegate void ExportSuccess(ItemInfo p_objItemInfo);
    public delegate void ExportFailure(ItemInfo p_objItemInfo);
    public delegate void ExportDriveFull();
    public delegate void ExportFileNameChanged(ExportFileInfo p_objExportFileInfo);

    /// <summary>
    /// An output plug-in: it takes folders and items and reports each item's outcome.
    /// </summary>
    public interface IWriter
    {
        event ExportSuccess OnExportSuccess;
        event ExportFailure OnExportFailure;
        event ExportDriveFull OnExportDriveFull;
        bool DiskFullContinue { get; set; }
        bool AddFolder(Folder p_objFolder);
        bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        Guid GetWriterID();
        void Release();
    }

    /// <summary>
    /// The class a writer plug-in names in Writer.xml; it makes the writer.
    /// </summary>
    public abstract class IWriterFactory
    {
        public abstract IWriter CreateInstance(CreateWriterParams p_objCreateParam);
    }
}

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum Mode
    {
        Create
    }

    /// <summary>
    /// Where a writer writes: a file (PST) or a folder (MSG, PDF, HTML).
    /// </summary>
    public class CreateWriterParams
    {
        public string p_strPath;
        public Mode objMode;
        public long SizeLimit;
    }
}
