namespace MailBackup.Common
{
    /// <summary>
    /// Count of items backed up so far of one kind, sent to the progress view
    /// </summary>
    internal class EntryFound
    {
        internal int m_iItemCount;
        internal DOWNLOAD_TYPE m_enmDownloadType;
        internal string m_strUserName;

        internal EntryFound(int p_iItemCount, DOWNLOAD_TYPE p_enmDownloadType, string p_strUserName)
        {
            m_iItemCount = p_iItemCount;
            m_enmDownloadType = p_enmDownloadType;
            m_strUserName = p_strUserName;
        }
    }
}
