/*
 * Builds a MimeKit message from a Mail's sender, recipients, subject, date, bodies and
 * attachments, writes it to an .eml file and stores that file's path back on the mail.
 * ParseAddresses turns each semicolon-separated address string into an address list, so a part
 * that does not parse is still kept as a name.
 */
using System;
using System.IO;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Writes a mail as a MIME (.eml) file.
    /// </summary>
    public class MailManipulator
    {
        /// <summary>
        /// Writes p_objMail to p_strEMLFilePath or, when that is empty, to a new file in the folder
        /// p_strTempFolderPath, and names the file in m_strEMLFilePath.
        /// </summary>
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strTempFolderPath, string p_strEMLFilePath)
        {
            if (string.IsNullOrEmpty(p_strEMLFilePath))
            {
                // A GUID in "N" format gives a name of 32 hex digits, so repeated calls into the
                // same temp folder get distinct files.
                p_strEMLFilePath = Path.Combine(p_strTempFolderPath, Guid.NewGuid().ToString("N") + ".eml");
            }
            MimeMessage objMessage = new MimeMessage();
            objMessage.From.AddRange(ParseAddresses(string.IsNullOrEmpty(p_objMail.SenderEmailAddress) ? p_objMail.SenderName
                : p_objMail.SenderName + " <" + p_objMail.SenderEmailAddress + ">"));
            objMessage.To.AddRange(ParseAddresses(p_objMail.To));
            objMessage.Cc.AddRange(ParseAddresses(p_objMail.CC));
            objMessage.Bcc.AddRange(ParseAddresses(p_objMail.BCC));
            objMessage.Subject = p_objMail.Subject ?? "";
            // SentOn wins; ReceivedDateTime is used only when SentOn is unset (MinValue). If both
            // are unset, Date is left at whatever MimeMessage starts with.
            DateTime dtDate = p_objMail.SentOn != DateTime.MinValue ? p_objMail.SentOn : p_objMail.ReceivedDateTime;
            if (dtDate != DateTime.MinValue)
            {
                objMessage.Date = dtDate;
            }
            BodyBuilder objBody = new BodyBuilder();
            objBody.TextBody = p_objMail.Body;
            objBody.HtmlBody = p_objMail.HtmlBody;
            foreach (Attachment objAttachment in p_objMail.Attachments)
            {
                // The part is named by FileName, then DisplayName, then "attachment". Null content
                // becomes an empty array, so every attachment still appears as a part.
                objBody.Attachments.Add(string.IsNullOrEmpty(objAttachment.FileName) ? objAttachment.DisplayName ?? "attachment" : objAttachment.FileName,
                    objAttachment.AsArray ?? new byte[0]);
            }
            objMessage.Body = objBody.ToMessageBody();
            // GetFullPath lets a relative path resolve before its folder is created, so WriteTo
            // does not fail on a missing directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(p_strEMLFilePath)));
            objMessage.WriteTo(p_strEMLFilePath);
            // This is reached only after WriteTo succeeds: any exception propagates to the caller,
            // and the method never returns false.
            p_objMail.m_strEMLFilePath = p_strEMLFilePath;
            return true;
        }

        /// <summary>
        /// "Name &lt;address&gt;; address; Name" as addresses; a part that is no address keeps
        /// its name with an empty address.
        /// </summary>
        private static InternetAddressList ParseAddresses(string p_strAddresses)
        {
            InternetAddressList objList = new InternetAddressList();
            if (string.IsNullOrWhiteSpace(p_strAddresses))
            {
                return objList;
            }
            // Parts are trimmed, so "a; b" and "a;b" give the same result, and empty parts from
            // ";;" or a trailing ";" are skipped.
            foreach (string strPart in p_strAddresses.Split(';'))
            {
                MailboxAddress objAddress;
                if (MailboxAddress.TryParse(strPart.Trim(), out objAddress))
                {
                    objList.Add(objAddress);
                }
                else if (strPart.Trim().Length > 0)
                {
                    objList.Add(new MailboxAddress(strPart.Trim(), ""));
                }
            }
            return objList;
        }
    }
}
