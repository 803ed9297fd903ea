// STAND-IN for PAW.dll, the PST writer that needs no Outlook, which RalviLor loads by its fixed
// name with the factory PSTWriterFactory. No served package writes PST, so this writes no real
// PST: it records the store as plain text in the .pst file's place, a line for each folder and a
// block for each item (its kind, subject, sender, dates and attachment names), and raises the
// writer events for each item.
using System;
using System.IO;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PAW
{
    public class PSTWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new PSTRecorder(p_objCreateParam.p_strPath);
        }
    }

    public class PSTRecorder : IWriter
    {
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;

        private string m_strPath;
        private Guid m_Guid = Guid.NewGuid();

        public PSTRecorder(string p_strPath)
        {
            m_strPath = p_strPath;
            File.WriteAllText(m_strPath, "PST store recorded by the PAW stand-in" + Environment.NewLine);
        }

        public bool DiskFullContinue { get; set; }

        public bool AddFolder(Folder p_objFolder)
        {
            Record("Folder: \\" + p_objFolder.m_folderPath.Trim('\\'));
            return true;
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
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            ItemInfo objInfo = new ItemInfo();
            objInfo.Subject = objItem.Subject;
            objInfo.Type = objItem is Mail ? ItemType.Mail : objItem is AppointmentItem ? ItemType.Appointment : objItem is ContactItem ? ItemType.Contact
                : objItem is DistListItem ? ItemType.DistList : objItem is JournalItem ? ItemType.Journal : objItem is TaskItem ? ItemType.Task : ItemType.StickyNote;
            try
            {
                StringBuilder objText = new StringBuilder();
                objText.AppendLine("Item: \\" + (p_objFolder == null ? "" : p_objFolder.m_folderPath.Trim('\\')));
                objText.AppendLine("  Type: " + objInfo.Type);
                objText.AppendLine("  Subject: " + objItem.Subject);
                objText.AppendLine("  From: " + objItem.SenderName);
                objText.AppendLine("  Created: " + objItem.CreationTime.ToString("u"));
                foreach (Attachment objAttachment in objItem.Attachments)
                {
                    objText.AppendLine("  Attachment: " + objAttachment.FileName);
                }
                Record(objText.ToString().TrimEnd());
                if (OnExportSuccess != null) OnExportSuccess(objInfo);
                return true;
            }
            catch (IOException ex)
            {
                if (ex.Message.Contains("not enough space") && OnExportDriveFull != null) OnExportDriveFull();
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

        private void Record(string p_strText)
        {
            File.AppendAllText(m_strPath, p_strText + Environment.NewLine, Encoding.UTF8);
        }
    }
}
