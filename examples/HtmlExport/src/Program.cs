/*
 * Loads the HtmlWriter2 writer and the OSTReader reader plug-ins from the executable's own folder,
 * connects the reader's events to the writer, and runs a single Scan. Scan raises the events, so
 * the writer must exist and every handler must be attached before Scan is called; Release comes
 * after it. Success and failure events update two counters, and the exit code is 0 only when Scan
 * returned true and no item failed.
 */
using System;
using System.IO;
using System.Reflection;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace HtmlExport
{
    /// <summary>
    /// Example host of HtmlWriter2: loads the writer and the OST reader plug-ins from this
    /// program's folder and writes every folder and item of an .ost file as HTML.
    /// Usage: HtmlExport.exe file.ost destination-folder
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: HtmlExport.exe file.ost destination-folder");
                return 2;
            }
            // The plug-in DLLs are looked up beside the executable, not in the current working
            // directory.
            string strHere = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // A full path here makes each item's destination folder, built by concatenation in
            // Add, absolute as well.
            string strDest = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(strDest);
            CreateWriterParams objWriterParams = new CreateWriterParams();
            objWriterParams.p_strPath = strDest;
            objWriterParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.Create;
            IWriter objWriter = (IWriter)new TORTEZA.WriterManager.WriterManager().GetWriter(
                Path.Combine(strHere, "HtmlWriter2.dll"), "HtmlWriter2.HTMLWriter2Factory", new object[] { objWriterParams });
            objWriter.DiskFullContinue = true;
            int iWritten = 0, iFailed = 0;
            // The anonymous delegates capture these locals, so the counts the writer reports
            // through its events can be read after Scan.
            objWriter.OnExportSuccess += delegate (ItemInfo p_objInfo) { iWritten++; Console.WriteLine(p_objInfo.SavedFilePath); };
            objWriter.OnExportFailure += delegate (ItemInfo p_objInfo) { iFailed++; Console.Error.WriteLine("failed: " + p_objInfo.Subject); };

            CreateParam objReaderParams = new CreateParam();
            objReaderParams.m_strSourcePath = Path.GetFullPath(args[0]);
            // This is the reader's scratch folder under the system temp folder.
            objReaderParams.m_strDestinationPath = Path.Combine(Path.GetTempPath(), "HtmlExport");
            IReader2 objReader = (IReader2)new TORTEZA.ReaderManager.ReaderManager().GetReader(
                Path.Combine(strHere, "OSTReader.dll"), "OSTReader.OSTReaderFactory", objReaderParams, "HtmlExport");
            objReader.eGetFolder += delegate (object p_objFolder) { objWriter.AddFolder((Folder)p_objFolder); };
            // The reader writes an .eml scratch file for each mail and names it in
            // m_strEMLFilePath; it is deleted once the writer has been given the mail.
            // Distribution lists have no handler, so they are not written.
            objReader.eGetMail += delegate (object p_objItem) { Add(objWriter, strDest, (Mail)p_objItem); File.Delete(((Mail)p_objItem).m_strEMLFilePath); };
            objReader.eventCalendarFound += delegate (AppointmentItem p_objItem) { Add(objWriter, strDest, p_objItem); };
            objReader.eventContactFound += delegate (ContactItem p_objItem) { Add(objWriter, strDest, p_objItem); };
            objReader.eventJournalFound += delegate (JournalItem p_objItem) { Add(objWriter, strDest, p_objItem); };
            objReader.eventNoteFound += delegate (NoteItem p_objItem) { Add(objWriter, strDest, p_objItem); };
            objReader.eventTaskFound += delegate (TaskItem p_objItem) { Add(objWriter, strDest, p_objItem); };
            // A default ScanParams is passed, so every field is left unset.
            bool bRead = objReader.Scan(new ScanParams());
            objWriter.Release();
            Console.WriteLine(iWritten + " items written, " + iFailed + " failed");
            // Scan's result and the failure count together decide the exit code; the success count
            // is only printed.
            return bRead && iFailed == 0 ? 0 : 1;
        }

        /// <summary>
        /// The item goes into its folder below the destination, named by its subject.
        /// </summary>
        private static void Add(IWriter p_objWriter, string p_strDest, GenericMessageItem p_objItem)
        {
            CreateParams objParams = new CreateParams();
            objParams.objGenericMsgItem = p_objItem;
            // FolderPath starts with a backslash, so plain concatenation works: "C:\out" +
            // "\Mailbox\Inbox" gives "C:\out\Mailbox\Inbox".
            objParams.DestinationFolderPath = p_strDest + p_objItem.FolderPath;
            // The subject is used unchanged as the file name. Handling of duplicate names or
            // characters not allowed in file names is left to the writer.
            objParams.DestinationFileNameWithoutExtension = string.IsNullOrEmpty(p_objItem.Subject) ? "NO SUBJECT" : p_objItem.Subject;
            objParams.TempStorageFolderPath = Path.GetTempPath();
            // No Folder is passed; the writer is given the target only through
            // DestinationFolderPath. The return value is ignored because outcomes are counted
            // through the events.
            p_objWriter.AddItem(null, objParams);
        }
    }
}
