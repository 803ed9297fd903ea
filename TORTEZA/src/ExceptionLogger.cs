using log4net;

namespace TORTEZA.Logger
{
    /// <summary>
    /// A named log (log4net) for plug-ins and the program.
    /// </summary>
    public class ExceptionLogger
    {
        private ILog m_objLog;

        public ExceptionLogger(string p_strName)
        {
            m_objLog = LogManager.GetLogger(p_strName);
        }

        public void LogInformation(string p_strMessage)
        {
            m_objLog.Info(p_strMessage);
        }
    }
}
