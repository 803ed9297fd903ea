using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// One item handed to a writer, with where and how to write it.
    /// </summary>
    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
        public string DestinationFolderPath;
        public string DestinationFileNameWithoutExtension;
        public string ShortFolderPath;
        public string TempStorageFolderPath;
        public string HtmlContent;
        public bool ShowSubject;
        public bool ShowCC;
        public bool ShowDate;
        public bool ShowImages;
        public bool ShowReceiver;
        public bool ShowAttachment;
        public bool ShowRfcHeaders;
        public PDFSettings pdfPageDetails;
        public Export_Mode ExportMode;
    }
}

namespace TORTEZA.Writer
{
    /// <summary>
    /// How a writer takes the item: EMLtoMIME renders it from its MIME (.eml) form.
    /// </summary>
    public enum Export_Mode
    {
        Default,
        EMLtoMIME
    }
}

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Page of a PDF; margins in centimetres, paper by name ("A4", "Letter"), orientation
    /// "Portrait" or "Landscape".
    /// </summary>
    public class PDFSettings
    {
        public string Top_Margin;
        public string Left_Margin;
        public string Bottom_Margin;
        public string Right_Margin;
        public string Paper_Size;
        public string Paper_Orientation;
        public bool MIMEView;
    }
}
