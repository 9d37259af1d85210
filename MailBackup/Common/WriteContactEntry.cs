namespace MailBackup.Common
{
    using System.Data;

    /// <summary>
    /// A contact to be written as VCF or into the PST
    /// </summary>
    internal class WriteContactEntry
    {
        internal string m_strDestPath;
        internal DataTable m_ObjDTContact;
        internal bool m_bIsPST;

        internal WriteContactEntry(string p_strDestPath, DataTable p_ObjDTContact, bool p_bIsPST)
        {
            m_strDestPath = p_strDestPath;
            m_ObjDTContact = p_ObjDTContact;
            m_bIsPST = p_bIsPST;
        }
    }
}
