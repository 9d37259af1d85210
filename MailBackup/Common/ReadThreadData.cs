namespace MailBackup.Common
{
    /// <summary>
    /// Account passed to the reading thread
    /// </summary>
    internal class ReadThreadData
    {
        internal string m_strUserName;
        internal string m_strPassWord;
    }
}
