/*
 * Drives MainForm in demo mode through its presenter and, by reflection, its private click
 * handlers and Convert method, while Dialogs answers the modal boxes these raise. The tests cover
 * filling and clearing the input grid, and exporting the test OST to EML, MSG, PDF and both PST
 * modes. They also cover exporting twice from one window, saving the report as CSV, an export
 * whose last input is not an OST, and item-name cleaning. Output is checked on disk under the
 * folder tree that Folder builds and against the counts in the first row of the report grid.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RalviLor.View;
using Xunit;

namespace RalviLor.Tests
{
    /// <summary>
    /// The program's jobs through its own classes as MainForm joins them (demo mode).
    /// </summary>
    public class ProgramTests
    {
        private static T Field<T>(object p_obj, string p_strName)
        {
            // GetField returns null for a name it cannot find, so a renamed field makes this throw
            // NullReferenceException, not a clear message.
            return (T)p_obj.GetType().GetField(p_strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_obj);
        }

        /// <summary>
        /// Calls a form's private event handler or method, as a click or the program would.
        /// </summary>
        private static void Call(object p_obj, string p_strName, params object[] p_objArgs)
        {
            // Reflection wraps any exception thrown by the handler in TargetInvocationException,
            // so a failing handler fails the test with that type.
            p_obj.GetType().GetMethod(p_strName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p_obj, p_objArgs);
        }

        [Fact]
        public void FilesFolderAndCsvFillTheGridAndRemoveEmptiesIt()
        {
            MainForm form = new MainForm("DEMO", "100");
            Presenter.MainFormPresenter presenter = form.m_objMainFormPresenter;
            string folder = TestData.NewFolder();
            File.Copy(TestData.Ost, Path.Combine(folder, "a.ost"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
            string csv = Path.Combine(folder, "list.csv");
            // The CSV has a header line, a quoted path to the test OST and a path that does not
            // exist. The grid check below expects only the quoted path to become a row, with its
            // quotes stripped.
            File.WriteAllLines(csv, new[] { "Path", "\"" + TestData.Ost + "\"", Path.Combine(folder, "missing.ost") });

            presenter.AddFile(TestData.Ost);
            presenter.AddFolder(folder);
            presenter.AddCSVFile(csv);

            DataGridView grid = form.dataGridView_Display;
            // Three rows are expected: the test OST from AddFile, the copy from the folder
            // (notes.txt adds nothing), and the test OST again from the CSV. Adding the same file
            // twice therefore gives two rows.
            Assert.Equal(new[] { "pstextractortest@outlook.com.ost", "a.ost", "pstextractortest@outlook.com.ost" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value));
            Assert.Equal("16424", grid.Rows[1].Cells[2].Value);
            // Column 3 holds the full path, which is how the two rows of one name can be told
            // apart.
            Assert.Equal(Path.Combine(folder, "a.ost"), grid.Rows[1].Cells[3].Value);

            // Remove works on the selection, and clearing it first makes sure only row 0 goes.
            grid.ClearSelection();
            grid.Rows[0].Selected = true;
            Call(form, "button_Remove_Click", null, System.EventArgs.Empty);
            Assert.Equal(2, grid.Rows.Count);
            // RemoveAll runs on this thread, so any modal box it raises is answered by the Dialogs
            // timer. Run returns when the handler does.
            new Dialogs().Run(() => Call(form, "button_RemoveAll_Click", null, System.EventArgs.Empty), true);
            Assert.Equal(0, grid.Rows.Count);
            // An empty grid must leave Next disabled.
            Assert.False(Field<Button>(form, "button_Next").Enabled);
        }

        /// <summary>
        /// Exports the test OST as the export form's Convert does; returns the report.
        /// </summary>
        private static ExportReport Export(Classes.OperationParam.ExportAs p_objAs, string p_strDest, Dialogs p_objDialogs)
        {
            // A new form for each export, so no state is carried over from an earlier test.
            MainForm form = new MainForm("DEMO", "100");
            form.m_objMainFormPresenter.AddFile(TestData.Ost);
            ExportReport report = form.m_objDisplayExport;
            // The report is shown for the run and hidden after it.
            report.Show();
            // Convert runs on a worker thread while Run pumps this thread's messages for up to 120
            // seconds and clicks Yes/OK on every modal box. An exception from Convert is rethrown
            // here.
            p_objDialogs.Run(() => Call(form, "Convert", new Classes.ThreadParams("Subject", p_strDest, p_objAs, 0)));
            report.Hide();
            return report;
        }

        private static string Folder(string p_strDest, string p_strName)
        {
            // Every export writes into destination, mailbox name, "Root - Mailbox", IPM_SUBTREE
            // and then the mail folder.
            return Path.Combine(p_strDest, "pstextractortest@outlook.com", "Root - Mailbox", "IPM_SUBTREE", p_strName);
        }

        [Fact]
        public void ExportsTheTestOstAsEmlAndReportsItsMails()
        {
            string dest = TestData.NewFolder();
            Dialogs dialogs = new Dialogs();

            ExportReport report = Export(Classes.OperationParam.ExportAs.EML, dest, dialogs);

            string inbox = Folder(dest, "Inbox");
            string[] emls = Directory.GetFiles(inbox, "*.EML");
            Assert.Equal(10, emls.Length);
            Assert.Contains(Path.Combine(inbox, "pdf attachment.EML"), emls);
            // Inbox holds 10 EML files while the Mail column says 14, so the column counts mails
            // across all folders of the mailbox.
            Assert.Equal("14", report.dataGridView_DisplayExport.Rows[0].Cells["Column_Mail"].Value);
            Assert.Equal(100, report.progressBar_ExportReport.Value);
            // Seen keeps each box's title and text, which is how the completion message is found.
            Assert.Contains(dialogs.Seen, s => s.Contains("Export Process Completed Successfully."));
        }

        [Fact]
        public void ExportsTheTestOstAsMsg()
        {
            string dest = TestData.NewFolder();

            ExportReport report = Export(Classes.OperationParam.ExportAs.MSG, dest, new Dialogs());

            string[] msgs = Directory.GetFiles(Path.Combine(dest, "pstextractortest@outlook.com"), "*.msg", SearchOption.AllDirectories);
            // All 14 mails are found as .msg files across every subfolder, matching the Mail
            // column.
            Assert.Equal(14, msgs.Length);
            Assert.Equal(14, report.dataGridView_DisplayExport.Rows[0].Cells["Column_Mail"].Value);
            // The MSG is read back with the MsgReader library to check subject, HTML body, sender
            // and its single attachment.
            using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(Path.Combine(Folder(dest, "Inbox"), "pdf attachment.msg")))
            {
                Assert.Equal("pdf attachment", msg.Subject);
                Assert.Contains("for Windows", msg.BodyHtml);
                Assert.Equal("epfromer@gmail.com", msg.Sender.Email);
                Assert.Single(msg.Attachments);
            }
        }

        [Fact]
        public void ExportsTheTestOstAsPdf()
        {
            string dest = TestData.NewFolder();

            ExportReport report = Export(Classes.OperationParam.ExportAs.PDF, dest, new Dialogs());

            Assert.Equal(10, Directory.GetFiles(Folder(dest, "Inbox"), "*.pdf").Length);
            // Nine calendar PDFs at the top of Calendar. The next check compares the Calendar
            // column with the PDFs in Calendar and all of its subfolders.
            Assert.Equal(9, Directory.GetFiles(Folder(dest, "Calendar"), "*.pdf").Length);
            Assert.Equal(14, report.dataGridView_DisplayExport.Rows[0].Cells["Column_Mail"].Value);
            Assert.Equal(Directory.GetFiles(Folder(dest, "Calendar"), "*.pdf", SearchOption.AllDirectories).Length,
                report.dataGridView_DisplayExport.Rows[0].Cells["Column_Calendar"].Value);
            string mail = PdfText(Path.Combine(Folder(dest, "Inbox"), "pdf attachment.pdf"));
            Assert.Contains("Subject: pdf attachment", mail);
            Assert.Contains("epfromer@gmail.com", mail);
            Assert.Contains("Date: Thursday, 12 August 2021", mail);
            Assert.Contains("Sent from Mail for Windows", mail);
            Assert.Contains("Start: Friday, 13 August 2021 21:00", PdfText(Path.Combine(Folder(dest, "Calendar"), "just a regular meeting.pdf")));
        }

        /// <summary>
        /// Next as a user clicks it: the export form gets the target and destination and converts;
        /// once the export completes, Save Report writes the report's rows to p_strCsv. A report
        /// that has not completed in two minutes is closed.
        /// </summary>
        private static void Next(MainForm p_objForm, Classes.OperationParam.ExportAs p_objAs, string p_strDest, string p_strCsv)
        {
            // bSaved ensures Save Report is clicked only once, since Own sees the report again on
            // every 200 ms tick.
            bool bSaved = false;
            // The two-minute limit is only for closing a report that never completes.
            System.DateTime dtEnd = System.DateTime.Now.AddMinutes(2);
            // SaveAs makes Answer type the CSV path into the save dialog and click Save.
            Dialogs dialogs = new Dialogs { SaveAs = p_strCsv };
            dialogs.Own = f =>
            {
                ExportForm export = f as ExportForm;
                if (export != null)
                {
                    // The radio buttons are indexed by the ExportAs value, so their array order
                    // must match the enum's.
                    Field<RadioButton[]>(export, "m_arrExportAs")[(int)p_objAs].Checked = true;
                    export.textBox_Destination.Text = p_strDest;
                    export.button_Convert.PerformClick();
                }
                Button save = f is ExportReport ? ((ExportReport)f).button_DisplayReport : null;
                if (save != null && save.Enabled && !bSaved)
                {
                    bSaved = true;
                    // The click is posted rather than run at once, so the current tick's Answer
                    // pass finishes before the save dialog's own modal loop starts.
                    f.BeginInvoke((System.Action)save.PerformClick);
                }
                else if (save != null && System.DateTime.Now > dtEnd)
                {
                    // Closing the overdue report ends the modal chain so the run can return.
                    f.Close();
                }
                // Returning true claims the export and report forms, so Answer neither clicks
                // Yes/OK on them nor closes them. Other boxes get the default answer.
                return export != null || save != null;
            };
            // Next runs on this thread and opens its forms modally; Run returns once the click
            // handler returns.
            dialogs.Run(() => Call(p_objForm, "button_Next_Click", null, System.EventArgs.Empty), true);
        }

        [Fact]
        public void ExportsAgainFromTheSameMainWindow()
        {
            MainForm form = new MainForm("DEMO", "100");
            form.m_objMainFormPresenter.AddFile(TestData.Ost);
            string eml = TestData.NewFolder(), msg = TestData.NewFolder();

            // Both exports go through the same window, so the second must not rely on state the
            // first one consumed.
            Next(form, Classes.OperationParam.ExportAs.EML, eml, Path.Combine(eml, "report.csv"));
            Next(form, Classes.OperationParam.ExportAs.MSG, msg, Path.Combine(msg, "report.csv"));

            Assert.Equal(10, Directory.GetFiles(Folder(eml, "Inbox"), "*.EML").Length);
            Assert.Equal(10, Directory.GetFiles(Folder(msg, "Inbox"), "*.msg").Length);
            // The second CSV line holds the mailbox file name, 14 mails, zeros for the other four
            // counts, and the destination joined with the mailbox folder name.
            Assert.Equal("pstextractortest@outlook.com.ost,14,0,0,0,0," + msg + "\\pstextractortest@outlook.com",
                File.ReadAllLines(Path.Combine(msg, "report.csv"))[1]);
        }

        [Fact]
        public void ExportsTheTestOstToPstWithOutlook()
        {
            string dest = TestData.NewFolder();

            ExportReport report = Export(Classes.OperationParam.ExportAs.PST_WithOutlook, dest, new Dialogs());

            AssertPstRecordsTheTestOst(Path.Combine(dest, "pstextractortest@outlook.com.pst"), report, "\\Root - Mailbox\\IPM_SUBTREE\\Inbox");
        }

        [Fact]
        public void ExportsTheTestOstToPstWithoutOutlookBesideATakenName()
        {
            string dest = TestData.NewFolder();
            // An empty file already holds the target PST name, and the export must leave it
            // untouched.
            File.WriteAllText(Path.Combine(dest, "pstextractortest@outlook.com.pst"), "");

            ExportReport report = Export(Classes.OperationParam.ExportAs.PST_WithoutOutlook, dest, new Dialogs());

            Assert.Equal("", File.ReadAllText(Path.Combine(dest, "pstextractortest@outlook.com.pst")));
            // The new PST is expected under the same name with "(1)" before the extension.
            AssertPstRecordsTheTestOst(Path.Combine(dest, "pstextractortest@outlook.com(1).pst"), report, "\\Root - Mailbox\\IPM_SUBTREE\\Inbox");
        }

        /// <summary>
        /// Every folder and item is recorded, and the report counts the items.
        /// </summary>
        private static void AssertPstRecordsTheTestOst(string p_strPst, ExportReport p_objReport, string p_strInbox)
        {
            // The PST written here is read as text lines, with "Folder: " lines for folders and
            // "Item: " lines for items.
            string[] lines = File.ReadAllLines(p_strPst);
            Assert.Contains(lines, l => l.StartsWith("Folder: ") && l.EndsWith(p_strInbox));
            Assert.Contains("  Subject: pdf attachment", lines);
            DataGridViewRow row = p_objReport.dataGridView_DisplayExport.Rows[0];
            Assert.Equal(14, row.Cells["Column_Mail"].Value);
            // Item lines must equal the 14 mails plus the Calendar column, so the other counts are
            // expected to add nothing.
            Assert.Equal(lines.Count(l => l.StartsWith("Item: ")), 14 + (int)row.Cells["Column_Calendar"].Value);
        }

        private static string PdfText(string p_strPdf)
        {
            // The external text extractor writes to standard output when given "-". The output is
            // read to the end before WaitForExit so a full pipe cannot stall it.
            System.Diagnostics.Process pdftotext = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + p_strPdf + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            string text = pdftotext.StandardOutput.ReadToEnd();
            pdftotext.WaitForExit();
            return text;
        }

        [Fact]
        public void SaveReportWritesTheRowsAsCsv()
        {
            // A report built on its own, with a null argument and a destination of "/out", is
            // given one row directly.
            ExportReport report = new ExportReport(null);
            report.ExportPath("/out");
            report.dataGridView_DisplayExport.Rows.Add("box.ost", 14, 9, 0, 1, 0);
            Dialogs dialogs = new Dialogs { SaveAs = Path.Combine(TestData.NewFolder(), "report.csv") };
            report.Show();
            // As an Alt+F4 during the export leaves it.
            report.Result_alt_f4 = true;

            // The handler runs on this thread, and Dialogs fills in the save dialog with SaveAs.
            dialogs.Run(() => Call(report, "button_DisplayReport_Click", null, System.EventArgs.Empty), true);

            // The destination column joins the export path and the mailbox name without its
            // extension: "/out" plus "\\box" gives "/out\\box".
            Assert.Equal(new[] { "Mailbox Name,Mails,Calender,Contacts,Tasks,Journal,Destination Path", "box.ost,14,9,0,1,0,/out\\box" },
                File.ReadAllLines(dialogs.SaveAs));
            // With Result_alt_f4 set, saving is expected to leave the report hidden.
            Assert.False(report.Visible);
        }

        /// <summary>
        /// A file that is no Outlook file, last in the list, still lets the export complete.
        /// </summary>
        [Fact]
        public void CompletesAnExportWhoseLastFileIsNoOst()
        {
            // A plain text file that has only the OST extension.
            string notOst = Path.Combine(TestData.NewFolder(), "not.ost");
            File.WriteAllText(notOst, "This is not an Outlook file.");
            MainForm form = new MainForm("DEMO", "100");
            form.m_objMainFormPresenter.AddFile(TestData.Ost);
            form.m_objMainFormPresenter.AddFile(notOst);
            ExportReport report = form.m_objDisplayExport;
            Dialogs dialogs = new Dialogs();
            report.Show();

            dialogs.Run(() => Call(form, "Convert", new Classes.ThreadParams("Subject", TestData.NewFolder(), Classes.OperationParam.ExportAs.EML, 0)));
            report.Hide();

            // Both inputs must have a report row, and progress must still reach 100 and the
            // completion box appear.
            Assert.Equal(2, report.dataGridView_DisplayExport.Rows.Count);
            Assert.Equal(100, report.progressBar_ExportReport.Value);
            Assert.Contains(dialogs.Seen, s => s.Contains("Export Process Completed Successfully."));
        }

        [Fact]
        public void ItemNamesLoseTheBackslashThatWouldLeaveTheirFolder()
        {
            // Backslash and slash both become underscores while the dots stay: "..\\..\\x/y" gives
            // ".._.._x_y", a single name that cannot climb out of its folder.
            Assert.Equal(".._.._x_y", new Model.WriterManager(null, null).RemoveSpecialChars("..\\..\\x/y"));
        }
    }
}
