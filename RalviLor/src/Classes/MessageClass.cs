/*
 * Holds process-wide static values: product display strings, file and tag names for reader and
 * writer settings XML, a shared reader object and main form reference for use across threads, and
 * a per-user working folder. ThreadParams bundles the export options handed to a worker. The
 * fields are mutable statics, so any code can reassign them.
 */
using System;

namespace RalviLor.Classes
{
    public static class MessageClass
    {
        //Product Info messages
        public static String strAppTitle = "PrinoVex Batch OST Converter v3.7";
        public static String strAppVersion = "v3.7.0.0";
        public static String strAppName = "PrinoVex Batch OST Converter";
        public static String CompanyName = "PrinoVex";

        //variables to work with settings
        public static string ReaderXMLFileName = "Reader.xml";
        public static String ReaderName = "OSTReader";
        public static string WriterXmlFilePath = "Writer.xml";
        public static string WriterXMLTagName = "Writer";
        public static string ReaderXMLTagName = "Reader";
        public static string ReaderXmlFilePath = "Reader.xml";

        /// <summary>
        /// Stays null until some code assigns a reader, so readers of this field must check for
        /// null first.
        /// </summary>
        public static TORTEZA.Reader.Reader2.IReader2 TempReaderobject = null;

        // To get reference to main form and control in thread 
        public static MainForm m_TempObjMainForm = null;

        /// <summary>
        /// Built once when the class is first used, from the roaming application data folder, and
        /// ending in a backslash so file names can be appended directly.
        /// </summary>
        public static String TempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL\\BatchOSTConverter\\";
    }

    //Thread Params to Shift
    public class ThreadParams
    {
        public RalviLor.Classes.OperationParam.ExportAs m_ExportAs;
        public string m_strNamingConvention;
        public string m_strDestFoldPath;
        public int m_ConventionIndx;

        /// <summary>
        /// The arguments are stored unchanged, with no null or range checks on the index.
        /// </summary>
        public ThreadParams(String p_NamingConvention, String p_DestFolder, OperationParam.ExportAs p_ExportAs, int p_ConventionIndx)
        {
            m_ConventionIndx = p_ConventionIndx;
            m_ExportAs = p_ExportAs;
            m_strNamingConvention = p_NamingConvention;
            m_strDestFoldPath = p_DestFolder;
        }
    }

    internal static class RdrWriXMlAttributes
    {
        internal static string Name = "Name";
        internal static string Extensions = "Extensions";
        internal static string Dll = "Dll";
        internal static string ClassName = "ClassName";
        internal static string Version = "Version";
    }

    public static class ReaderNames
    {
        public static string OSTReader = "Microsoft Outlook";
    }
}
