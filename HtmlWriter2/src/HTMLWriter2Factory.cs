/*
 * Builds the HTML writer for a destination path by constructing an HtmlManager from the path in
 * the parameters. If construction throws, the error is logged and null is returned.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using System;

namespace HtmlWriter2
{
    public class HTMLWriter2Factory : IWriterFactory
    {
        #region Constant & Variables
        public const string CLASS_NAME = "HTMLWriter2Factory";
        #endregion
        #region IWriterFactory Members



        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {

            string FUNC_NAME = "CreateInstance";
            HtmlWriter2 objHtmlWrtr = null;
            try
            {
                // The HtmlManager constructor catches its own exceptions, so a failed setup can
                // still return a non-null writer whose converters are unassigned.
                objHtmlWrtr = new HtmlManager(p_objCreateParam.p_strPath);

            }
            catch (Exception e)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->" + FUNC_NAME + " :: " + e.Message);
                Message.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }
            finally
            {
                p_objCreateParam = null;
            }
            return objHtmlWrtr;
        }

        #endregion
    }
}
