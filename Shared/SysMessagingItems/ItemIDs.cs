using System;
using Logger;

namespace TORTEZA.SysMessagingItems
{
    #region Mailbox and folder ids
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID = null;
        public string m_strMailboxID = null;

        public MailboxID()
        {
        }

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }
    }

    [Serializable]
    public class FolderID
    {
        public MailboxID m_objMailboxId = null;
        public string m_strFolderID = null;
        public FolderType m_FolderType = FolderType.OTHER_FOLDERS;

        public FolderID()
        {
        }

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, FolderType p_FolderType)
        {
            m_objMailboxId = new MailboxID(p_strReaderID, p_strMailboxID);
            m_strFolderID = p_strFolderID;
            m_FolderType = p_FolderType;
        }
    }
    #endregion

    #region Item ids
    /// <summary>
    /// Id of an item inside a folder
    /// </summary>
    [Serializable]
    public class ItemID
    {
        //separates the parts of a unique id
        protected const char ID_SEPARATOR = '_';

        public FolderID m_objFolderID = null;
        public string m_strGenericID = null;
        public string m_strUniqueGenericID = null;

        /// <summary>
        /// reader, mailbox, folder and item id in one string (read back by MailID.GetMailIDObject)
        /// </summary>
        public virtual string GetUniqueID()
        {
            if (m_objFolderID == null)
                return m_strGenericID;
            return m_objFolderID.m_objMailboxId.m_strReaderID + ID_SEPARATOR + m_objFolderID.m_objMailboxId.m_strMailboxID + ID_SEPARATOR + m_objFolderID.m_strFolderID + ID_SEPARATOR + m_strGenericID;
        }
    }

    [Serializable]
    public class MailID : ItemID
    {
        public string m_strMailID = null;

        public MailID()
        {
        }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID, FolderType.OTHER_FOLDERS);
            m_strMailID = m_strGenericID = m_strUniqueGenericID = p_strMailID;
        }

        /// <summary>
        /// Builds the MailID of a string made by GetUniqueID
        /// </summary>
        public static MailID GetMailIDObject(string p_strUniqueID)
        {
            MailID l_objMailID = null;
            try
            {
                string[] l_arrParts = p_strUniqueID.Split(new char[] { ID_SEPARATOR }, 4);
                l_objMailID = new MailID(l_arrParts[0], l_arrParts[1], l_arrParts[2], l_arrParts[3]);
            }
            catch (Exception ex)
            {
                new ExceptionLogger("MailID").LogError("MailID", "GetMailIDObject", ex);
            }
            return l_objMailID;
        }
    }

    [Serializable]
    public class ContactID : ItemID
    {
    }

    [Serializable]
    public class AppointmentID : ItemID
    {
    }

    [Serializable]
    public class TaskID : ItemID
    {
    }

    [Serializable]
    public class NoteID : ItemID
    {
    }

    [Serializable]
    public class JournalID : ItemID
    {
    }

    [Serializable]
    public class DistributionListID : ItemID
    {
    }

    [Serializable]
    public class AttachmentID
    {
        public ItemID m_objItemID = null;
    }
    #endregion
}
