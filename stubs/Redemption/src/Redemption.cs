// STAND-IN for the Outlook Redemption library (a COM library over Outlook's MAPI, Windows only),
// with just the members that PSTWriter's RedemptionWriter calls. It keeps what it is given and
// records the store as plain text in the .pst file's place: a line for each folder made, and a
// block for each item as it is saved. It writes no real PST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Redemption
{
    public class RDOSession
    {
        private RDOStore m_objStore;

        /// <summary>
        /// Opens the store at p_strPath, making it when missing.
        /// </summary>
        public RDOStore LogonPstStore(string p_strPath)
        {
            m_objStore = new RDOStore(p_strPath);
            return m_objStore;
        }

        public void Logoff()
        {
            m_objStore = null;
        }
    }

    public class RDOStore
    {
        internal string m_strPath;

        internal RDOStore(string p_strPath)
        {
            m_strPath = p_strPath;
            if (!File.Exists(p_strPath))
            {
                File.WriteAllText(p_strPath, "PST store recorded by the Redemption stand-in" + Environment.NewLine);
            }
            IPMRootFolder = new RDOFolder(this, "");
        }

        public RDOFolder IPMRootFolder { get; private set; }

        internal void Record(string p_strText)
        {
            File.AppendAllText(m_strPath, p_strText + Environment.NewLine, Encoding.UTF8);
        }
    }

    public class RDOFolder
    {
        private RDOStore m_objStore;

        internal RDOFolder(RDOStore p_objStore, string p_strPath)
        {
            m_objStore = p_objStore;
            FolderPath = p_strPath;
            Folders = new RDOFolders(this);
            Items = new RDOItems(this);
        }

        public string FolderPath { get; private set; }
        public RDOFolders Folders { get; private set; }
        public RDOItems Items { get; private set; }

        public class RDOFolders
        {
            private RDOFolder m_objParent;
            private Dictionary<string, RDOFolder> m_Folders = new Dictionary<string, RDOFolder>(StringComparer.OrdinalIgnoreCase);

            internal RDOFolders(RDOFolder p_objParent)
            {
                m_objParent = p_objParent;
            }

            /// <summary>
            /// The sub folder of that name, or null.
            /// </summary>
            public RDOFolder this[string p_strName]
            {
                get { RDOFolder objFolder; return m_Folders.TryGetValue(p_strName, out objFolder) ? objFolder : null; }
            }

            public RDOFolder Add(string p_strName)
            {
                RDOFolder objFolder = new RDOFolder(m_objParent.m_objStore, m_objParent.FolderPath + "\\" + p_strName);
                m_Folders.Add(p_strName, objFolder);
                m_objParent.m_objStore.Record("Folder: " + objFolder.FolderPath);
                return objFolder;
            }
        }

        public class RDOItems
        {
            private RDOFolder m_objParent;

            internal RDOItems(RDOFolder p_objParent)
            {
                m_objParent = p_objParent;
            }

            /// <summary>
            /// A new item of the message class, saved by its Save.
            /// </summary>
            public RDOMail Add(string p_strMessageClass)
            {
                RDOMail objItem;
                // Only the appointment, contact and task prefixes get their own classes here;
                // every other class, such as IPM.DistList or IPM.StickyNote, gives a plain
                // RDOMail, whereas Redemption returns its own item classes for those as well.
                if (p_strMessageClass.StartsWith("IPM.Appointment")) objItem = new RDOAppointmentItem();
                else if (p_strMessageClass.StartsWith("IPM.Contact")) objItem = new RDOContactItem();
                else if (p_strMessageClass.StartsWith("IPM.Task")) objItem = new RDOTaskItem();
                else objItem = new RDOMail();
                objItem.MessageClass = p_strMessageClass;
                objItem.m_objFolder = m_objParent;
                return objItem;
            }
        }

        internal void Record(string p_strText)
        {
            m_objStore.Record(p_strText);
        }
    }

    public class RDOMail
    {
        internal RDOFolder m_objFolder;
        private List<string> m_Attachments = new List<string>();

        public string MessageClass { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedTime { get; set; }

        public RDOAttachments Attachments
        {
            get { return new RDOAttachments(m_Attachments); }
        }

        public class RDOAttachments
        {
            private List<string> m_Names;

            internal RDOAttachments(List<string> p_Names)
            {
                m_Names = p_Names;
            }

            public int Count
            {
                get { return m_Names.Count; }
            }

            /// <summary>
            /// Attaches the file at p_strPath; the stand-in keeps its name and size.
            /// </summary>
            public void Add(string p_strPath)
            {
                // Only the file's name and size are kept; its content is never read or stored,
                // unlike Redemption, which attaches the file's content.
                m_Names.Add(Path.GetFileName(p_strPath) + " (" + new FileInfo(p_strPath).Length + " bytes)");
            }
        }

        /// <summary>
        /// Records the item, with every property that is set, in its folder.
        /// </summary>
        public void Save()
        {
            StringBuilder objText = new StringBuilder("Item: " + m_objFolder.FolderPath + Environment.NewLine);
            // Each Save appends another block built from the public properties, so saving the same
            // item twice records it twice, unlike Redemption, where Save updates the one message.
            foreach (PropertyInfo objProperty in GetType().GetProperties())
            {
                object objValue = objProperty.GetValue(this, null);
                if (objProperty.Name != "Attachments" && objValue != null && !"".Equals(objValue) && !(objValue is DateTime && (DateTime)objValue == DateTime.MinValue))
                {
                    objText.AppendLine("  " + objProperty.Name + ": " + objValue.ToString().Replace("\r", "").Replace("\n", " "));
                }
            }
            foreach (string strName in m_Attachments)
            {
                objText.AppendLine("  Attachment: " + strName);
            }
            m_objFolder.Record(objText.ToString().TrimEnd());
        }
    }

    public class RDOAppointmentItem : RDOMail
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Location { get; set; }
    }

    public class RDOContactItem : RDOMail
    {
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Email1Address { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class RDOTaskItem : RDOMail
    {
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
    }
}
