using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Sent when all items of a folder are read
    /// </summary>
    public class ClsFolderCompletion
    {
        public object m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }

    /// <summary>
    /// Sent when a mailbox is read
    /// </summary>
    public class ClsMailboxCompletion
    {
    }

    /// <summary>
    /// Parameters to stop or reset a cloud reader
    /// </summary>
    public class ClsStopProcessParams
    {
    }

    /// <summary>
    /// Item that failed to download
    /// </summary>
    public class POCParam
    {
    }
}
