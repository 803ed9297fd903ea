/*
 * Loads the MSG writer factory from FileWriters.dll through WriterManager and adds the same mail
 * twice to one folder. The second file is expected to be numbered rather than to replace the
 * first, and the success event is expected to flag the rename.
 */
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace RalviLor.Tests
{
    public class FileWriterTests
    {
        /// <summary>
        /// A writer never overwrites: the second item of one name gets "(1)".
        /// </summary>
        [Fact]
        public void MsgWriterNumbersATakenName()
        {
            string dest = TestData.NewFolder();
            IWriter writer = (IWriter)new TORTEZA.WriterManager.WriterManager().GetWriter(
                Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FileWriters.dll"), "FileWriters.MSGWriterFactory",
                new object[] { new CreateWriterParams { p_strPath = dest } });
            ItemInfo last = null;
            // Each success overwrites last, so the checks at the end describe the second item.
            writer.OnExportSuccess += info => last = info;
            CreateParams item = new CreateParams { objGenericMsgItem = new Mail { Subject = "Hello", Body = "Hi" }, DestinationFolderPath = dest + "\\Inbox", DestinationFileNameWithoutExtension = "Hello" };

            Assert.True(writer.AddItem(null, item));
            Assert.True(writer.AddItem(null, item));

            // Exactly two files are expected, the second carrying "(1)" before its extension.
            Assert.Equal(new[] { "Hello(1).msg", "Hello.msg" }, System.Array.ConvertAll(Directory.GetFiles(Path.Combine(dest, "Inbox")), Path.GetFileName));
            Assert.True(last.FileNameChanged);
            Assert.Equal(ItemType.Mail, last.Type);
        }
    }
}
