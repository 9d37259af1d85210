using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// Writes the errors and information of a component to its log4net logger
    /// </summary>
    public class ExceptionLogger
    {
        private ILog m_objLog;

        public ExceptionLogger(string p_strLoggerName)
        {
            m_objLog = log4net.LogManager.GetLogger(p_strLoggerName);
        }

        #region Error
        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            m_objLog.Error(p_strClassName + "::" + p_strMethodName, p_objException);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLog.Error(p_strClassName + "::" + p_strMethodName + " " + p_strMessage);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage, Exception p_objException)
        {
            m_objLog.Error(p_strClassName + "::" + p_strMethodName + " " + p_strMessage, p_objException);
        }
        #endregion

        #region Information and debug
        public void LogInformation(string p_strMessage)
        {
            m_objLog.Info(p_strMessage);
        }

        public void LogDebug(string p_strMessage)
        {
            m_objLog.Debug(p_strMessage);
        }

        public void LogDebug(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            m_objLog.Debug(p_strClassName + "::" + p_strMethodName, p_objException);
        }
        #endregion
    }
}
