namespace MailBackup.Common
{
    /// <summary>
    /// Account, destination and format passed to the writing thread
    /// </summary>
    internal class WriteThreadData
    {
        internal string m_strUserName;
        internal string m_strDestPath;
        internal ExportType m_enmExportType;
    }
}
