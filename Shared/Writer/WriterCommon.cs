using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    /// <summary>
    /// Mode of opening the output
    /// </summary>
    public enum Mode
    {
        Create,
        APPEND,
        SAVE2DISK
    }

    /// <summary>
    /// Type of an exported item
    /// </summary>
    public enum ItemType
    {
        IPM_EMAIL,
        IPM_CONTACT,
        IPM_DISTLIST,
        IPM_APPOINTMENT,
        IPM_TASK,
        IPM_NOTE,
        IPM_JOURNAL
    }

    /// <summary>
    /// Parameters of IWriter.AddItem
    /// </summary>
    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
        public string DestinationFileNameWithoutExtension;
        public string DestinationFolderPath;
        public string ShortFolderPath;
        public string TempStorageFolderPath;
    }

    /// <summary>
    /// Result of exporting an item
    /// </summary>
    public class ItemInfo
    {
        public ItemType Type;
        public string Subject;
        public string EmlPath;
        public string FolderPath;
        public string ReaderID;
        public string ErrorMsg;
    }

    /// <summary>
    /// Original and changed name of an exported file
    /// </summary>
    public class ExportFileInfo
    {
        public string OriginalFileName;
        public string ChangedFileName;
    }
}

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Parameters of IWriterFactory.CreateInstance
    /// </summary>
    public class CreateWriterParams
    {
        public Mode objMode;
        public string p_strPath;
        public long SizeLimit;
    }
}
