/*
 * Renders an item to PDF with PDFsharp. For a mail in EMLtoMIME mode whose .eml file exists, Save
 * takes the header fields from the file parsed by MimeKit; for any other item it reads them from
 * the item's public properties by reflection. The body is reduced to plain text by PlainText.
 * Write then lays out the fields in bold and the body in regular type, one 14-point line at a
 * time, wrapping with Wrap and starting a new page at the bottom margin. The static constructor
 * installs FontFiles as PDFsharp's font resolver unless one is already set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using MimeKit;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace FileWriters
{
    /// <summary>
    /// The factory that Writer.xml names for "PDF".
    /// </summary>
    public class PDFWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new PDFWriter(p_objCreateParam.p_strPath);
        }
    }

    /// <summary>
    /// Saves each item as a PDF: the header fields, then the body, on the page that the item's
    /// PDFSettings give. A mail in EMLtoMIME mode is rendered from its .eml file.
    /// </summary>
    public class PDFWriter : FileWriter
    {
        static PDFWriter()
        {
            // GlobalFontSettings is process-wide, so setting it only when empty leaves a resolver
            // installed elsewhere in place.
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FontFiles();
            }
        }

        public PDFWriter(string p_strRootPath) : base(p_strRootPath)
        {
        }

        protected override string Extension
        {
            get { return ".pdf"; }
        }

        protected override void Save(CreateParams p_objParams, string p_strFilePath)
        {
            List<KeyValuePair<string, string>> lstFields = new List<KeyValuePair<string, string>>();
            string strBody;
            Mail objMail = p_objParams.objGenericMsgItem as Mail;
            // All three conditions must hold; a mail whose .eml file is missing falls back to the
            // reflection branch below.
            if (objMail != null && p_objParams.ExportMode == Export_Mode.EMLtoMIME && File.Exists(objMail.m_strEMLFilePath))
            {
                MimeMessage objMessage = MimeMessage.Load(objMail.m_strEMLFilePath);
                if (p_objParams.ShowSubject) Field(lstFields, "Subject", objMessage.Subject);
                Field(lstFields, "From", objMessage.From.ToString());
                if (p_objParams.ShowReceiver) Field(lstFields, "To", objMessage.To.ToString());
                if (p_objParams.ShowCC) Field(lstFields, "CC", objMessage.Cc.ToString());
                if (p_objParams.ShowDate) Field(lstFields, "Date", objMessage.Date.ToString("f", CultureInfo.InvariantCulture));
                // A part without a Content-Disposition is named from its Content-Type, and a null
                // name is joined as empty text.
                if (p_objParams.ShowAttachment) Field(lstFields, "Attachments", string.Join("; ", objMessage.Attachments.Select(a => a.ContentDisposition != null ? a.ContentDisposition.FileName : a.ContentType.Name)));
                // The text part is used when present; the HTML body is converted only when there
                // is no text part.
                strBody = objMessage.TextBody ?? PlainText(objMessage.HtmlBody);
            }
            else
            {
                GenericMessageItem objItem = p_objParams.objGenericMsgItem;
                // Every public property is a candidate, so a new property on an item type appears
                // in the PDF unless its name is filtered below.
                foreach (PropertyInfo objProperty in objItem.GetType().GetProperties())
                {
                    object objValue = objProperty.GetValue(objItem, null);
                    // Skips names containing "_ID" or "Body", the Attachments property, null
                    // values and unset dates. Empty strings are then dropped by Field.
                    if (!objProperty.Name.Contains("_ID") && !objProperty.Name.Contains("Body") && objProperty.Name != "Attachments"
                        && objValue != null && !(objValue is DateTime && (DateTime)objValue == DateTime.MinValue))
                    {
                        // Dates use the invariant full date/time pattern "f", so the output does
                        // not depend on the machine's culture.
                        Field(lstFields, objProperty.Name, objValue is DateTime ? ((DateTime)objValue).ToString("f", CultureInfo.InvariantCulture) : objValue.ToString());
                    }
                }
                // HtmlContent, when given, takes the place of the item's own body.
                strBody = PlainText(p_objParams.HtmlContent ?? objItem.Body);
            }
            Write(p_strFilePath, p_objParams.pdfPageDetails, lstFields, strBody ?? "");
        }

        private static void Field(List<KeyValuePair<string, string>> p_lstFields, string p_strName, string p_strValue)
        {
            // Empty values are dropped, so a header line never ends with nothing after its colon.
            if (!string.IsNullOrEmpty(p_strValue))
            {
                p_lstFields.Add(new KeyValuePair<string, string>(p_strName, p_strValue));
            }
        }

        /// <summary>
        /// Text of an HTML (or plain) body: no tags, scripts or styles; entities decoded.
        /// </summary>
        private static string PlainText(string p_strHtml)
        {
            // Text without any "<" is treated as plain and returned unchanged, entities included.
            if (string.IsNullOrEmpty(p_strHtml) || !p_strHtml.Contains("<")) return p_strHtml;
            // Whole style, script and head elements are removed with their content. Singleline
            // lets .*? span lines, and \1 makes the closing tag match the opening one.
            string strText = Regex.Replace(p_strHtml, @"<(style|script|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Line breaks and the ends of paragraphs, divs, table rows and headings become
            // newlines before the other tags are stripped, so block structure survives as lines.
            strText = Regex.Replace(strText, @"<(br|/p|/div|/tr|/h\d)[^>]*>", "\n", RegexOptions.IgnoreCase);
            strText = WebUtility.HtmlDecode(Regex.Replace(strText, "<[^>]*>", ""));
            // Three or more newlines in a row, with whitespace between them, shrink to one blank
            // line: "a\n\n\n\nb" gives "a\n\nb".
            return Regex.Replace(strText, @"\n\s*\n\s*\n+", "\n\n").Trim();
        }

        /// <summary>
        /// Lays the fields and the body out in lines, wrapped to the page, over as many pages as
        /// they need.
        /// </summary>
        private static void Write(string p_strFilePath, PDFSettings p_objPage, List<KeyValuePair<string, string>> p_lstFields, string p_strBody)
        {
            // A null page setup falls back to a default PDFSettings, whose values then decide the
            // paper and margins.
            p_objPage = p_objPage ?? new PDFSettings();
            using (PdfDocument objDocument = new PdfDocument())
            {
                XFont objBold = new XFont(FontFiles.Family, 10, XFontStyleEx.Bold);
                XFont objRegular = new XFont(FontFiles.Family, 10, XFontStyleEx.Regular);
                double dTop = Points(p_objPage.Top_Margin), dLeft = Points(p_objPage.Left_Margin);
                double dBottom = Points(p_objPage.Bottom_Margin), dRight = Points(p_objPage.Right_Margin);
                XGraphics objGraphics = null;
                PdfPage objPage = null;
                double dY = 0;
                // Any value other than "Letter" gives A4, and any value other than "Portrait"
                // gives landscape.
                PageSize objSize = "Letter".Equals(p_objPage.Paper_Size, StringComparison.OrdinalIgnoreCase) ? PageSize.Letter : PageSize.A4;
                bool bPortrait = "Portrait".Equals(p_objPage.Paper_Orientation, StringComparison.OrdinalIgnoreCase);
                XSize objPaper = PageSizeConverter.ToSize(objSize);
                // The usable width is the paper's short side for portrait, or its long side for
                // landscape, less both margins. For A4 portrait (595 points wide) with 56.7-point
                // margins, that is about 481.6.
                double dWidth = (bPortrait ? Math.Min(objPaper.Width, objPaper.Height) : Math.Max(objPaper.Width, objPaper.Height)) - dLeft - dRight;
                // Draws one 14-point line, first starting a page when none exists yet or when the
                // line would pass the bottom margin. The closure carries objGraphics, objPage and
                // dY from call to call.
                Action<string, XFont> writeLine = (strLine, objFont) =>
                {
                    // On an 842-point-high A4 portrait page with a 56.7-point bottom margin, a
                    // line at dY 772 would end at 786, past 785.3, so it starts a new page.
                    if (objGraphics == null || dY + 14 > objPage.Height.Point - dBottom)
                    {
                        // The previous page's graphics are disposed before the next page is added.
                        if (objGraphics != null) objGraphics.Dispose();
                        objPage = objDocument.AddPage();
                        objPage.Size = objSize;
                        objPage.Orientation = bPortrait ? PageOrientation.Portrait : PageOrientation.Landscape;
                        objGraphics = XGraphics.FromPdfPage(objPage);
                        dY = dTop;
                    }
                    objGraphics.DrawString(strLine, objFont, XBrushes.Black, new XRect(dLeft, dY, dWidth, 14), XStringFormats.TopLeft);
                    dY += 14;
                };
                foreach (KeyValuePair<string, string> objField in p_lstFields)
                {
                    foreach (string strLine in Wrap(objField.Key + ": " + objField.Value, objBold, dWidth))
                    {
                        writeLine(strLine, objBold);
                    }
                }
                // An empty line separates the fields from the body. It also makes sure a page
                // exists even when there are no fields.
                writeLine("", objRegular);
                foreach (string strLine in Wrap(p_strBody, objRegular, dWidth))
                {
                    writeLine(strLine, objRegular);
                }
                // The last page's graphics are disposed before the document is saved.
                if (objGraphics != null) objGraphics.Dispose();
                objDocument.Save(p_strFilePath);
            }
        }

        /// <summary>
        /// Margins are given in centimetres.
        /// </summary>
        private static double Points(string p_strCentimetres)
        {
            double dValue;
            // Centimetres become points at 72 per inch and 2.54 cm per inch, so "1.5" gives 1.5 ×
            // 72 / 2.54 ≈ 42.5. A missing or unparsable value gives 56.7 points, and the invariant
            // culture requires a dot as the decimal separator.
            return double.TryParse(p_strCentimetres, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) ? dValue * 72 / 2.54 : 56.7;
        }

        private static IEnumerable<string> Wrap(string p_strText, XFont p_objFont, double p_dWidth)
        {
            // A separate measuring context is used because wrapping runs before the page that will
            // hold the line exists.
            XGraphics objMeasure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
            // Carriage returns are dropped and tabs become four spaces, then each newline starts a
            // paragraph. An empty paragraph still yields one empty line, so the body's blank lines
            // are kept.
            foreach (string strParagraph in p_strText.Replace("\r", "").Replace("\t", "    ").Split('\n'))
            {
                string strLine = "";
                foreach (string strWord in strParagraph.Split(' '))
                {
                    string strNext = strLine.Length == 0 ? strWord : strLine + " " + strWord;
                    // Words are added while the line still fits. The first word of a line is
                    // always kept, so a word wider than the page goes on a line of its own without
                    // being split.
                    if (strLine.Length > 0 && objMeasure.MeasureString(strNext, p_objFont).Width > p_dWidth)
                    {
                        yield return strLine;
                        strNext = strWord;
                    }
                    strLine = strNext;
                }
                yield return strLine;
            }
        }

        /// <summary>
        /// Fonts for PDFsharp from Debian's fonts-dejavu-core (Linux has no Windows fonts).
        /// </summary>
        private class FontFiles : IFontResolver
        {
            internal const string Family = "DejaVu Sans";
            private const string Folder = "/usr/share/fonts/truetype/dejavu/";

            /// <summary>
            /// The family name and italic flag are ignored: every request maps to the regular or
            /// the bold DejaVu face.
            /// </summary>
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
            }

            public byte[] GetFont(string faceName)
            {
                // faceName is the name given by ResolveTypeface, so the file read is that name
                // plus ".ttf" in the fixed font folder.
                return File.ReadAllBytes(Folder + faceName + ".ttf");
            }
        }
    }
}
