using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader
{
    /// <summary>
    /// Delegate to trigger a callback from the Reader class when a folder is found
    /// </summary>
    /// <param name="p_obj">Parameter required to call the callback function</param>
    public delegate void FolderFound(object p_obj);
    /// <summary>
    /// Delegate to trigger a callback from the Reader class when a Mail is found
    /// </summary>
    /// <param name="p_obj">Parameter required to call the callback function</param>
    public delegate void MailFound(object p_obj);
    /// <summary>
    /// Delegate to trigger a callback from the Reader class when a Mailbox is found
    /// </summary>
    /// <param name="p_obj">Parameter required to call the callback function</param>
    public delegate void MailboxFound(object p_obj);
    /// <summary>
    /// Delegate to trigger a callback from the Reader class when an attachment is found
    /// </summary>
    /// <param name="p_obj">Parameter required to call the callback function</param>
    public delegate void AttachmentFound(object p_obj);
    /// <summary>
    /// Delegate to trigger a callback for updating the status bar percentage
    /// </summary>
    /// <param name="p_iPercentage">Parameter required to call the callback function</param>
    public delegate void UpdatePercentage(int p_iPercentage);
    /// <summary>
    /// Delegate signalling the completion of files and folders in FolderIDs
    /// </summary>
    /// <param name="p_ClsFolderCompletion">Parameter required to call the callback function</param>
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion);

    /// <summary>
    /// Interface for all Reader objects
    /// Derive a class from this interface and implement the methods to create a Reader object
    /// </summary>
    public interface IReader
    {
        //hold the reader guid
        Guid m_ReaderGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Source input file path like the mailbox file, SCCM file, procmail file, pst file etc
        /// </summary>
        string m_strSrcFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Destination path, where the extracted attachments, mails and data will be stored
        /// </summary>
        string m_strDestFolderPath
        {
            get;
            set;
        }

        /// <summary>
        /// Event called when the Scan method finds a mailbox to scan 
        /// The handler will receive a Mailbox object
        /// </summary>
        event MailboxFound eGetMailbox;

        /// <summary>
        /// Event called when the Scan method finds a folder inside a mailbox to scan
        /// </summary>
        event FolderFound eGetFolder;

        /// <summary>
        /// Event called when the Scan method finds a mail inside a folder to scan
        /// The handler will receive a Mail object
        /// </summary>
        event MailFound eGetMail;

        /// <summary>
        /// Event called when the Scan method finds an attachment inside a mail to scan
        /// The handler will receive an Attachment object
        /// </summary>
        event AttachmentFound eGetAttachment;

        /// <summary>
        /// Event called to update the statusbar percentage
        /// The handler will receive the percentage
        /// </summary>
        event UpdatePercentage eGetPercentage;

        /// <summary>
        /// Event called when complete
        /// </summary>
        event FolderItemsCompletion eFolderItemsCompletion;
        
        /// <summary>
        /// Call to stop any reader operation in the middle.
        /// </summary>
        /// <returns></returns>
        bool StopProcess();

        /// <summary>
        /// Call to reset the reader object values inside the current reader object.
        /// </summary>
        /// <returns></returns>
        void Reset();

        /// <summary>
        /// Call this method to get the guid for the readerobject in the factory.
        /// This is required when stopping the process and need to be identified
        /// </summary>
        /// <returns></returns>
        Guid GetReaderGuid();

        /// <summary>
        /// Call to trigger the scan operation.
        /// The Method will check for events created during the event subscription.
        /// When a mailbox is found the callback given in “eGetMailbox” will be called
        /// When a folder is found the callback given in “eGetFolder” will be called
        /// When a mail is found the callback given in “eGetMail” will be called
        /// When an attachment is found the callback given in “eGetAttachment” will be called.
        /// When the percentage to update changed into various progress the callback in "eGetPercentage" will be called.
        /// </summary>
        /// <param name="p_objScanParams">objScanParams - ScanParams object </param>
        /// <returns></returns>
        bool Scan(ScanParams p_objScanParams);

        /// <summary>
        /// Call this to get mail in the Mail Object for the passed UID and the folder name
        /// Output will be sent as the Mail Object itself populated with all details for the Mail.
        /// If no match found the method will output a NULL Mail object
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        Mail GetMail(MailID p_objMailId);

        /// <summary>
        /// Call this to get a list of Mail objects for the passed UID's and the folder names
        /// Output will be sent via the event "eGetMail", so the call back method registered should handle it.
        /// If the count is 0 from the method, consider that as nothing found.
        /// If no match found the method will output a nothing and will return 0
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        uint GetMailList(MailID[] p_objMailId);

        /// <summary>
        /// Call this to get Multiple items in Folder Objects for the passed FolderIDs/Folder Name and the Mailbox Name.
        /// </summary>
        /// <param name="p_objFolderIds"></param>
        /// <returns></returns>
        uint GetFolderItems(FolderID p_objFolderIds);

        /// <summary>
        /// Call this to get attachment in the attachment Object for the passed attachment id
        /// Output will be sent by the Attachment Object object itself.
        /// If no match found the method will output a nothing and will return 0
        /// </summary>
        /// <param name="p_objAttachmentID"></param>
        /// <returns></returns>
        Attachment GetAttachment(AttachmentID p_objAttachmentID);

        /// <summary>
        /// Call this to get a list of attachments for the passed AttachmentId's
        /// Output will be sent via the event "eGetAttachment", so the call back method registered should handle it.
        /// If the count is 0 from the method, consider that as nothing found.
        /// If no match found the method will output a nothing and will return 0
        /// </summary>
        /// <param name="p_objAttachmentIds"></param>
        /// <returns></returns>
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);

        /// <summary>
        /// Call this to get a list of mailboxes for current mailserver.
        /// Output will be sent via the event "eGetMailbox", so the call back method registered should handle it.
        /// If the count is 0 from the method, consider that as nothing found.
        /// If no match found the method will output a nothing and will return 0
        /// </summary>
        /// <returns></returns>
        uint GetAllMailBoxes();

        /// <summary>
        /// Call this to get a list of all folders for the given Mailbox ID.
        /// Output will be sent via the event "eGetFolder", so the call back method registered should handle it.
        /// If the count is 0 from the method, consider that as nothing found.
        /// If no match found the method will output a nothing and will return 0
        /// </summary>
        /// <param name="p_objMailBoxId"></param>
        /// <returns></returns>
        uint GetAllFolders(MailboxID p_objMailBoxId);

        /// <summary>
        /// Call to get the subtype for the current reader object
        /// </summary>
        /// <returns></returns>
        string GetReaderSubType();

        /// <summary>
        /// Call to serialize the file handles if any. Implement this when the reader uses file handles in its operations
        /// </summary>
        /// <returns></returns>
        bool Serialize(string p_strSerialiseFilePath);

        /// <summary>
        /// Call to deserialize the file handles if any. Implement this when the reader uses file handles in its operations
        /// </summary>
        /// <returns></returns>
        bool DeSerialize(string p_strDeSerialiseFilePath);
    }
}
