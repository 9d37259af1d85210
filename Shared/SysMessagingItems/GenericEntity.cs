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
    /// Kind of an item: IPM_NOTE is a sticky note, a mail is IPM_EMAIL (IPM_MESSAGE names it too);
    /// CONTACT and APPOINTMENT name the IPM_ kinds
    /// </summary>
    public enum IPMClassType
    {
        IPM_Unknown = 0,
        IPM_NOTE,
        IPM_EMAIL,
        IPM_CONTACT,
        IPM_DISTLIST,
        IPM_APPOINTMENT,
        IPM_TASK,
        IPM_JOURNAL,
        IPM_MESSAGE = IPM_EMAIL,
        CONTACT = IPM_CONTACT,
        APPOINTMENT = IPM_APPOINTMENT
    }

    public enum FolderType
    {
        OTHER_FOLDERS = 0,
        CONTACTS,
        CALENDAR
    }
}
