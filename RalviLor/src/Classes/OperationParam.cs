/*
 * Lists the export formats a caller can choose, with separate variants for PST output.
 */
namespace RalviLor.Classes
{
    public static class OperationParam
    {
        /// <summary>
        /// Option For Export
        /// </summary>
        public enum ExportAs
        {
            PST_WithOutlook,

            PST_WithoutOutlook,

            EML,

            MSG,

            PDF,
        }
    }
}
