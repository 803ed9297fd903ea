/*
 * Base for writers that save each item as one file. AddItem builds the target path from the item's
 * destination folder, its name and the subclass's Extension, then moves it to a free name with
 * FreeName. It then calls the subclass's Save and reports the outcome through OnExportSuccess or
 * OnExportFailure, passing an ItemInfo built by Info. Any exception from folder creation or saving
 * is caught, and RaiseIfDiskFull first checks it for a full-disk condition so that
 * OnExportDriveFull can fire. AddFolder only creates a folder below the root path given to the
 * constructor.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace FileWriters
{
    /// <summary>
    /// A writer that saves each item as one file, DestinationFolderPath\DestinationFileName with
    /// the writer's extension, below the folder it is made for; a taken name gets "(1)", "(2)" ...
    /// </summary>
    public abstract class FileWriter : IWriter
    {
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;

        protected string m_strRootPath;
        /// <summary>
        /// A new Guid per instance, returned by GetWriterID, so each writer object has its own ID.
        /// </summary>
        private Guid m_Guid = Guid.NewGuid();

        protected FileWriter(string p_strRootPath)
        {
            m_strRootPath = p_strRootPath;
        }

        public bool DiskFullContinue { get; set; }

        protected abstract string Extension { get; }

        /// <summary>
        /// Writes the item of p_objParams to p_strFilePath.
        /// </summary>
        protected abstract void Save(CreateParams p_objParams, string p_strFilePath);

        /// <summary>
        /// Makes the folder's path below the root folder.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                // Both parts are trimmed of backslashes so exactly one separator joins them: root
                // "C:\Out\" and folder "\Inbox\Sub\" give "C:\Out\Inbox\Sub". CreateDirectory also
                // makes missing parents and does nothing when the folder exists.
                Directory.CreateDirectory(m_strRootPath.TrimEnd('\\') + "\\" + p_objFolder.m_folderPath.Trim('\\'));
                return true;
            }
            catch (Exception ex)
            {
                RaiseIfDiskFull(ex);
                return false;
            }
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // Built before the try so the failure branch can still fill in ErrorMsg and hand the
            // same object to OnExportFailure.
            ItemInfo objInfo = Info(p_objParams.objGenericMsgItem);
            try
            {
                // The item's own DestinationFolderPath is used here; m_strRootPath plays no part
                // in AddItem.
                Directory.CreateDirectory(p_objParams.DestinationFolderPath);
                objInfo.OriginalFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + Extension;
                objInfo.SavedFilePath = FreeName(objInfo.OriginalFilePath);
                // True only when FreeName had to add a "(n)" suffix.
                objInfo.FileNameChanged = objInfo.SavedFilePath != objInfo.OriginalFilePath;
                Save(p_objParams, objInfo.SavedFilePath);
                if (OnExportSuccess != null) OnExportSuccess(objInfo);
                return true;
            }
            catch (Exception ex)
            {
                // The drive-full event is raised before OnExportFailure, and the item is still
                // reported as failed afterwards.
                RaiseIfDiskFull(ex);
                objInfo.ErrorMsg = ex.Message;
                if (OnExportFailure != null) OnExportFailure(objInfo);
                return false;
            }
        }

        public Guid GetWriterID()
        {
            return m_Guid;
        }

        public void Release()
        {
        }

        /// <summary>
        /// The path itself when free, else the first free "name(n).ext".
        /// </summary>
        public static string FreeName(string p_strFilePath)
        {
            // Only the last extension is stripped, so "a\b.c.msg" gives the base "a\b.c". With no
            // extension, GetExtension is empty and the whole path is the base.
            string strBase = p_strFilePath.Substring(0, p_strFilePath.Length - Path.GetExtension(p_strFilePath).Length);
            string strPath = p_strFilePath;
            // Tries name(1), name(2) and so on until File.Exists is false. With report.pdf and
            // report(1).pdf taken, report(2).pdf is returned.
            for (int i = 1; File.Exists(strPath); i++)
            {
                strPath = strBase + "(" + i + ")" + Path.GetExtension(p_strFilePath);
            }
            return strPath;
        }

        private void RaiseIfDiskFull(Exception p_objException)
        {
            // The low 16 bits of the HRESULT are compared with two codes, and the message text is
            // checked as well. Nothing is raised when no handler is attached.
            int iCode = Marshal.GetHRForException(p_objException) & 0xFFFF;
            if ((iCode == 39 || iCode == 112 || p_objException.Message.Contains("not enough space")) && OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        private static ItemInfo Info(GenericMessageItem p_objItem)
        {
            ItemInfo objInfo = new ItemInfo();
            objInfo.Subject = p_objItem.Subject;
            // Only a Mail carries an .eml path. The other types are tested in order, and a type
            // that matches none keeps the default Type value.
            Mail objMail = p_objItem as Mail;
            if (objMail != null)
            {
                objInfo.Type = ItemType.Mail;
                objInfo.EmlPath = objMail.m_strEMLFilePath;
            }
            else if (p_objItem is AppointmentItem) objInfo.Type = ItemType.Appointment;
            else if (p_objItem is ContactItem) objInfo.Type = ItemType.Contact;
            else if (p_objItem is DistListItem) objInfo.Type = ItemType.DistList;
            else if (p_objItem is JournalItem) objInfo.Type = ItemType.Journal;
            else if (p_objItem is NoteItem) objInfo.Type = ItemType.StickyNote;
            else if (p_objItem is TaskItem) objInfo.Type = ItemType.Task;
            return objInfo;
        }
    }
}
