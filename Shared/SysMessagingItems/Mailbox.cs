using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class Mailbox : GenericEntity
    {
        public MailboxID m_objMailboxID = null;
        public string m_strMailboxName = null;

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }

    [Serializable]
    public class Folder : GenericEntity
    {
        public FolderID m_objFolderID = null;
        public FolderType m_FolderType = FolderType.OTHER_FOLDERS;
        public string m_strMailboxName = null;
        public string m_parentFolderID = null;
        public string m_strFolderName = null;
        public string m_folderPath = null;

        public Folder()
        {
        }

        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_strParentFolderID, string p_strFolderName)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_parentFolderID = p_strParentFolderID;
            m_strFolderName = p_strFolderName;
        }
    }
}
