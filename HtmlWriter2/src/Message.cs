/*
 * Holds settings shared by the HtmlWriter2 code: a mail item type enumeration, the output file
 * extension, the log4net logger that StickyNoteToHtml writes all its errors to, error message
 * texts, and the name of the subfolder that receives files whose paths are too long.
 */
using log4net;

namespace HtmlWriter2
{
    static class Message
    {
        public enum MailType
        {
            Invalid,
            Contact,
            Appointment,
            DistList,
            Note,
            StickyNote,
            Task,
            MessageManager,
            MicrosoftMigrationStatus,
            RuleOrganizer,
            RuleMessage,
            ExtendedRuleMessage,
            ConfigurationRssRule,
            Journal
        }

        internal static string FileExtension = ".html";
                
        internal static ILog ObjLogger = LogManager.GetLogger("");
        internal static string ErrMsg_FoderObject_Is_Null = "Folder object is null.";
        internal static string ErrMsg_FolderCreation_Failed = "Error while creating folder";
        internal static string ErrMsg_FolderPath_Is_Null = "Folder path is null.";
        internal static string IssueFilePath = null;
        /// <summary>
        /// GetShortFilePathIfExceedsLongPath appends this name to ShortFolderPath to form the
        /// folder that receives shortened paths.
        /// </summary>
        internal static string IssueFileFolderName = "CDTPL";
    }


}
