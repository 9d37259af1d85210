using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// The program's activity log: messages of the running product written to log4net
    /// </summary>
    public class LogManager
    {
        private static LogManager m_objActiveLog = new LogManager();
        private ILog m_objLog = log4net.LogManager.GetLogger("ActiveLog");

        /// <summary>
        /// The log in use
        /// </summary>
        public static LogManager ActiveLog
        {
            get { return m_objActiveLog; }
        }

        /// <summary>
        /// Writes a message with its company, product, user, machine, source and details
        /// </summary>
        public void LogMessage(string p_strCompany, string p_strProduct, string p_strUser, string p_strMachine, string p_strSource, string p_strMessage, string p_strDetails, string p_strData)
        {
            m_objLog.Info(string.Join(" | ", new string[] { p_strCompany, p_strProduct, p_strUser, p_strMachine, p_strSource, p_strMessage, p_strDetails, p_strData }));
        }
    }
}
