// Stands in for Chilkat.Mailboxes (Chilkat, commercial, not served): the folder names an IMAP LIST returned.
using System.Collections.Generic;

namespace Chilkat
{
    public class Mailboxes
    {
        private readonly List<string> m_lstNames;

        internal Mailboxes(List<string> p_lstNames)
        {
            m_lstNames = p_lstNames;
        }

        public int Count
        {
            get { return m_lstNames.Count; }
        }

        public string GetName(int p_nIndex)
        {
            return m_lstNames[p_nIndex];
        }

        public int GetMailboxIndex(string p_strName)
        {
            return m_lstNames.IndexOf(p_strName);
        }
    }
}
