using System;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace RalviLor.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// PAW.dll is loaded by the simple name PSTWriterFactory; a class that is not there fails.
        /// </summary>
        [Fact]
        public void WriterLoaderFindsAFactoryBySimpleNameOrFails()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            object[] parameters = { new CreateWriterParams { p_strPath = Path.Combine(TestData.NewFolder(), "box.pst") } };
            TORTEZA.WriterManager.WriterManager loader = new TORTEZA.WriterManager.WriterManager();

            Assert.IsAssignableFrom<IWriter>(loader.GetWriter(Path.Combine(bin, "PAW.dll"), "PSTWriterFactory", parameters));
            Assert.Throws<TypeLoadException>(() => loader.GetWriter(Path.Combine(bin, "FileWriters.dll"), "FileWriters.NoSuchFactory", parameters));
        }

        /// <summary>
        /// A settings file is read only as plain XML; anything else gives nothing.
        /// </summary>
        [Fact]
        public void SettingsAreReadOnlyAsPlainXml()
        {
            string folder = TestData.NewFolder();
            File.WriteAllText(Path.Combine(folder, "plain.xml"), "<?xml version=\"1.0\"?><Readers/>");
            File.WriteAllBytes(Path.Combine(folder, "encoded.xml"), new byte[] { 0x9a, 0x11, 0x3c, 0x52 });

            Assert.Equal("<?xml version=\"1.0\"?><Readers/>", new FileProtection().DecryptXMLFile(Path.Combine(folder, "plain.xml")));
            Assert.Null(new FileProtection().DecryptXMLFile(Path.Combine(folder, "encoded.xml")));
        }
    }
}
