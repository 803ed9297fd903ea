/*
 * Turns a Mail into an Outlook .msg file with MsgKit. It copies the sender, the subject, the
 * To/CC/BCC recipients parsed from semicolon-separated lists, the text and HTML bodies, and the
 * sent and received times when they are set. Attachments are added under names made unique.
 * MSGWriterFactory creates the writer from the path in its parameters, and FileWriter chooses the
 * file path and then calls Save.
 */
using System;
using System.IO;
using MimeKit;
using MsgKit;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace FileWriters
{
    /// <summary>
    /// The factory that Writer.xml names for "MSG".
    /// </summary>
    public class MSGWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new MSGWriter(p_objCreateParam.p_strPath);
        }
    }

    /// <summary>
    /// Saves each mail as an Outlook .msg file (MsgKit).
    /// </summary>
    public class MSGWriter : FileWriter
    {
        public MSGWriter(string p_strRootPath) : base(p_strRootPath)
        {
        }

        protected override string Extension
        {
            get { return ".msg"; }
        }

        protected override void Save(CreateParams p_objParams, string p_strFilePath)
        {
            // The cast throws for any item that is not a Mail; AddItem catches that and reports
            // the item as failed.
            Mail objMail = (Mail)p_objParams.objGenericMsgItem;
            using (Email objEmail = new Email(new Sender(objMail.SenderEmailAddress ?? "", objMail.SenderName ?? ""), objMail.Subject ?? ""))
            {
                AddRecipients(objMail.To, (a, n) => objEmail.Recipients.AddTo(a, n));
                AddRecipients(objMail.CC, (a, n) => objEmail.Recipients.AddCc(a, n));
                AddRecipients(objMail.BCC, (a, n) => objEmail.Recipients.AddBcc(a, n));
                objEmail.BodyText = objMail.Body;
                objEmail.BodyHtml = objMail.HtmlBody;
                // DateTime.MinValue marks an unset time, so such times are left out of the file.
                if (objMail.SentOn != DateTime.MinValue) objEmail.SentOn = objMail.SentOn;
                if (objMail.ReceivedDateTime != DateTime.MinValue) objEmail.ReceivedOn = objMail.ReceivedDateTime;
                // MsgKit takes no two attachments of one name: a repeated name gets "(n)".
                System.Collections.Generic.HashSet<string> names = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (TORTEZA.SysMessagingItems.Attachment objAttachment in objMail.Attachments)
                {
                    string strName = objAttachment.FileName ?? objAttachment.DisplayName ?? "attachment";
                    // HashSet.Add returns false for a name already used, ignoring case. A repeated
                    // report.pdf then becomes report(1).pdf, then report(2).pdf, until the set
                    // accepts it.
                    for (int i = 1; !names.Add(strName); i++)
                    {
                        strName = Path.GetFileNameWithoutExtension(objAttachment.FileName ?? "attachment") + "(" + i + ")" + Path.GetExtension(objAttachment.FileName ?? "");
                    }
                    // A missing byte array gives an empty attachment rather than a null stream.
                    objEmail.Attachments.Add(new MemoryStream(objAttachment.AsArray ?? new byte[0]), strName);
                }
                objEmail.Save(p_strFilePath);
            }
        }

        /// <summary>
        /// "Name &lt;address&gt;; ..." as recipients.
        /// </summary>
        private static void AddRecipients(string p_strList, Action<string, string> p_Add)
        {
            // Each ';'-separated part is trimmed and parsed with MimeKit, and parts that fail to
            // parse are skipped. A part with no display name gets its address as the name.
            if (string.IsNullOrWhiteSpace(p_strList)) return;
            foreach (string strPart in p_strList.Split(';'))
            {
                MailboxAddress objAddress;
                if (MailboxAddress.TryParse(strPart.Trim(), out objAddress))
                {
                    p_Add(objAddress.Address, string.IsNullOrEmpty(objAddress.Name) ? objAddress.Address : objAddress.Name);
                }
            }
        }
    }
}
