/*
 * Loads HtmlWriter2 through WriterManager as a host would, then inspects the pages and folders it
 * writes. The tests cover a mail page with its attachment in a folder of the page's name,
 * numbering on a taken name, contact fields, HTML encoding of item text, and subjects that try to
 * climb out of the destination. They also cover failure of items whose attachment has no name.
 * Every test builds its writer with NewWriter, which wires the success and failure events into
 * this instance's lists. Because xUnit makes a new instance per test, those lists start empty in
 * each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace RalviLor.Tests
{
    /// <summary>
    /// HtmlWriter2 loaded as a host loads it: TORTEZA's WriterManager and HTMLWriter2Factory.
    /// </summary>
    public class HtmlWriterTests
    {
        /// <summary>
        /// Each test instance writes under its own new folder, so file names from one test never
        /// collide with another's.
        /// </summary>
        private readonly string m_strDest = TestData.NewFolder();
        private readonly List<ItemInfo> m_Written = new List<ItemInfo>();
        private readonly List<ItemInfo> m_Failed = new List<ItemInfo>();

        private IWriter NewWriter()
        {
            CreateWriterParams objParams = new CreateWriterParams { p_strPath = m_strDest };
            IWriter objWriter = (IWriter)new TORTEZA.WriterManager.WriterManager().GetWriter(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HtmlWriter2.dll"), "HtmlWriter2.HTMLWriter2Factory", new object[] { objParams });
            objWriter.DiskFullContinue = true;
            // The list's Add method is subscribed directly, so ItemInfo entries collect in the
            // order items finish.
            objWriter.OnExportSuccess += m_Written.Add;
            objWriter.OnExportFailure += m_Failed.Add;
            return objWriter;
        }

        private CreateParams Item(GenericMessageItem p_objItem, string p_strName)
        {
            // Every item gets its own fresh temp storage folder. The page is named from the name
            // without extension, inside the Inbox folder under the destination.
            return new CreateParams { objGenericMsgItem = p_objItem, DestinationFolderPath = m_strDest + "\\Inbox", DestinationFileNameWithoutExtension = p_strName, TempStorageFolderPath = TestData.NewFolder() };
        }

        [Fact]
        public void SavesAMailWithItsAttachmentAndNumbersATakenName()
        {
            IWriter writer = NewWriter();
            Mail mail = new Mail { Subject = "Quarterly report", SenderName = "Ann Lee", SenderEmailAddress = "ann@example.com", To = "Bob <bob@example.com>", Body = "Numbers attached." };
            mail.Attachments.Add(new Attachment { FileName = "q3.txt", AsArray = new byte[] { 65, 66 } });
            // The folder is registered before any item is added to it, in every test here.
            writer.AddFolder(new Folder { m_folderPath = "\\Inbox" });

            Assert.True(writer.AddItem(null, Item(mail, "Quarterly report")));
            // The same item and name a second time must also succeed; the success is expected to
            // report a changed name and a "(1)" page.
            Assert.True(writer.AddItem(null, Item(mail, "Quarterly report")));

            string html = File.ReadAllText(Path.Combine(m_strDest, "Inbox", "Quarterly report.html"));
            Assert.Contains("ann@example.com", html);
            Assert.Contains("Numbers attached.", html);
            // The bytes 65 and 66 read back as "AB" from a folder named like the page, so
            // attachments sit beside their page.
            Assert.Equal("AB", File.ReadAllText(Path.Combine(m_strDest, "Inbox", "Quarterly report", "q3.txt")));
            // Index 1 is the second success, the renamed copy.
            Assert.Equal(ItemType.Mail, m_Written[1].Type);
            Assert.True(m_Written[1].FileNameChanged);
            Assert.True(File.Exists(Path.Combine(m_strDest, "Inbox", "Quarterly report(1).html")));
        }

        [Fact]
        public void SavesAContactWithTheFieldsOfContactPropertiesOnly()
        {
            IWriter writer = NewWriter();
            // MessageClass is set only so the test can check that it is left out of the page while
            // CompanyName is shown.
            ContactItem contact = new ContactItem { Subject = "Ann Lee", FullName = "Ann Lee", CompanyName = "Acme Tools", MessageClass = "IPM.Contact" };
            writer.AddFolder(new Folder { m_folderPath = "\\Inbox" });

            Assert.True(writer.AddItem(null, Item(contact, "Ann Lee")));

            string html = File.ReadAllText(Path.Combine(m_strDest, "Inbox", "Ann Lee.html"));
            Assert.Contains("Acme Tools", html);
            Assert.Contains("<b>Company:</b>", html);
            Assert.DoesNotContain("IPM.Contact", html);
            Assert.Equal(ItemType.Contact, m_Written[0].Type);
        }
    
        /// <summary>
        /// Text from the mailbox is encoded in every kind of page, in its heading and its table.
        /// </summary>
        [Fact]
        public void EncodesItemTextInEveryPage()
        {
            IWriter writer = NewWriter();
            writer.AddFolder(new Folder { m_folderPath = "\\Inbox" });
            // Five item kinds, with markup in the field each kind shows in its table (Location,
            // FullName, Status) as well as in Subject and Body.
            GenericMessageItem[] items = { new AppointmentItem { Location = "<i>Hall</i>" }, new ContactItem { FullName = "<i>Hall</i>" },
                new JournalItem(), new NoteItem(), new TaskItem { Status = "<i>Hall</i>" } };

            for (int i = 0; i < items.Length; i++)
            {
                items[i].Subject = "<script>alert(1)</script>";
                items[i].Body = "<i>Hall</i>";
                Assert.True(writer.AddItem(null, Item(items[i], "item" + i)));
                string html = File.ReadAllText(Path.Combine(m_strDest, "Inbox", "item" + i + ".html"));
                // Raw tags must be absent and their entity-encoded forms present, on every page
                // kind.
                Assert.DoesNotContain("<script>", html);
                Assert.DoesNotContain("<i>", html);
                Assert.Contains("&lt;script&gt;alert(1)&lt;/script&gt;", html);
                Assert.Contains("&lt;i&gt;Hall&lt;/i&gt;", html);
            }
        }

        [Fact]
        public void KeepsATaskAndItsAttachmentsInsideTheDestination()
        {
            IWriter writer = NewWriter();
            // The subject doubles as the file name; the test expects each backslash to become an
            // underscore so the page stays in Inbox.
            TaskItem task = new TaskItem { Subject = "..\\..\\Escaped" };
            task.Attachments.Add(new Attachment { FileName = "a.txt", AsArray = new byte[] { 65 } });
            writer.AddFolder(new Folder { m_folderPath = "\\Inbox" });

            Assert.True(writer.AddItem(null, Item(task, task.Subject)));

            Assert.True(File.Exists(Path.Combine(m_strDest, "Inbox", ".._.._Escaped.html")));
            // The attachment folder takes the cleaned name as well.
            Assert.Equal("A", File.ReadAllText(Path.Combine(m_strDest, "Inbox", ".._.._Escaped", "a.txt")));
        }

        /// <summary>
        /// An attachment that cannot be written (here one without a name) fails its item.
        /// </summary>
        [Fact]
        public void ReportsAnItemWhoseAttachmentIsNotWrittenAsFailed()
        {
            IWriter writer = NewWriter();
            writer.AddFolder(new Folder { m_folderPath = "\\Inbox" });
            GenericMessageItem[] items = { new AppointmentItem(), new JournalItem(), new NoteItem(), new TaskItem() };

            for (int i = 0; i < items.Length; i++)
            {
                // An attachment with bytes but no FileName; each AddItem must return false.
                items[i].Attachments.Add(new Attachment { AsArray = new byte[] { 65 } });
                Assert.False(writer.AddItem(null, Item(items[i], "item" + i)));
            }
            // No success is expected at all, and exactly one failure for each of the four items.
            Assert.Empty(m_Written);
            Assert.Equal(4, m_Failed.Count);
        }
    }
}
