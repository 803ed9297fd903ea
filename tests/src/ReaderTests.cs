/*
 * Two xUnit tests drive Model.ReaderManager the way the program does, subscribing to its events
 * before GetReader so that everything it reports is collected. The first test gathers the mailbox,
 * folders, mails, appointments and progress values from a test OST file, then checks the folder
 * tree, one mail's attachments against its EML file, the calendar entries and the progress
 * sequence. The second test writes a text file with an .ost name and expects the scan to fail
 * without raising any event.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORTEZA.SysMessagingItems;
using Xunit;


namespace RalviLor.Tests
{
    /// <summary>
    /// The OST reader plug-in, loaded the way the program loads it: RalviLor's ReaderManager,
    /// XML/Reader.xml and TORTEZA's ReaderManager.
    /// </summary>
    public class ReaderTests
    {
        [Fact]
        public void ReadsFoldersMailsAndAppointmentsOfTheTestOst()
        {
            List<Folder> folders = new List<Folder>();
            List<Mail> mails = new List<Mail>();
            List<AppointmentItem> appointments = new List<AppointmentItem>();
            List<int> percentages = new List<int>();
            Mailbox mailbox = null;
            Model.ReaderManager reader = new Model.ReaderManager();
            reader.eveMailBoxFound += o => mailbox = (Mailbox)o;
            reader.eveFolderFound += o => folders.Add((Folder)o);
            List<MimeKit.MimeMessage> emls = new List<MimeKit.MimeMessage>();
            // Each EML file is loaded inside the handler, so it must already exist when the mail
            // is reported; because mails and emls are appended together, their indexes stay
            // aligned.
            reader.eveMailFound += o => { mails.Add((Mail)o); emls.Add(MimeKit.MimeMessage.Load(((Mail)o).m_strEMLFilePath)); };
            reader.eveCalFound += a => appointments.Add(a);
            reader.eveUpdatePercent += p => percentages.Add(p);

            Assert.True(reader.GetReader(TestData.Ost, TestData.NewFolder(), 1));

            Assert.NotNull(mailbox);
            Folder inbox = folders.Single(f => f.m_folderPath.EndsWith("\\IPM_SUBTREE\\Inbox\\"));
            Assert.StartsWith("\\" + mailbox.m_strMailboxName + "\\", inbox.m_folderPath);
            // Counting the distinct IDs against the folder count proves that no two folders share
            // an ID.
            Assert.Equal(folders.Count, folders.Select(f => f.m_objFolderID.m_strFolderID).Distinct().Count());
            Assert.Equal("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}", inbox.m_objFolderID.m_objMailboxId.m_strReaderID);

            List<Mail> inboxMails = mails.Where(m => m.m_objMail_ID.m_objFolderID.m_strFolderID == inbox.m_objFolderID.m_strFolderID).ToList();
            Assert.Equal(10, inboxMails.Count);
            Mail withAttachment = inboxMails.First(m => m.Attachments.Count > 0);
            // Relies on the aligned indexes from the mail handler to pair the reader's mail with
            // its EML.
            MimeKit.MimeMessage eml = emls[mails.IndexOf(withAttachment)];
            Assert.Equal(withAttachment.Subject, eml.Subject);
            // The attachment names must match in both count and order.
            Assert.Equal(withAttachment.Attachments.Select(a => a.FileName), eml.Attachments.Select(a => a.ContentDisposition.FileName));

            Assert.Equal(9, appointments.Count(a => a.FolderPath.EndsWith("\\Calendar\\")));
            Assert.Contains(appointments, a => a.Start.Year > 2000 && a.Subject.Length > 0);
            Assert.Equal(100, percentages.Last());
            // OrderBy is stable, so this equality holds only if the progress values never
            // decrease.
            Assert.Equal(percentages.OrderBy(p => p), percentages);
        }

        [Fact]
        public void FileThatIsNoOstRaisesNothing()
        {
            string notOst = Path.Combine(TestData.NewFolder(), "not.ost");
            File.WriteAllText(notOst, "This is not an Outlook file.");
            int events = 0;
            Model.ReaderManager reader = new Model.ReaderManager();
            reader.eveMailBoxFound += o => events++;
            reader.eveFolderFound += o => events++;
            reader.eveUpdatePercent += p => events++;

            reader.GetReader(notOst, TestData.NewFolder(), 1);

            // Scans with the manager's own scan parameters after GetReader has set them up, and
            // expects false for a file that is not an OST.
            Assert.False(reader.m_objIReader2.Scan(reader.m_objGetScanParams));
            Assert.Equal(0, events);
        }
    }
}
