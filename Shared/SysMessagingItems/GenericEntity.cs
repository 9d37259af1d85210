using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Base of every messaging entity (mailbox, folder, item)
    /// </summary>
    [Serializable]
    public abstract class GenericEntity
    {
    }

    /// <summary>
    /// Kind of an item (each label its own value)
    /// </summary>
    public enum IPMClassType
    {
        IPM_Unknown = 0,
        IPM_NOTE,
        IPM_MESSAGE,
        IPM_EMAIL,
        IPM_CONTACT,
        IPM_DISTLIST,
        IPM_APPOINTMENT,
        IPM_TASK,
        IPM_JOURNAL,
        CONTACT,
        APPOINTMENT
    }

    public enum FolderType
    {
        OTHER_FOLDERS = 0,
        CONTACTS,
        CALENDAR
    }
}
