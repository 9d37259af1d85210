/*
 * Writes messaging items into Outlook PST stores through Redemption RDO objects, creating or
 * opening a store and rolling over to numbered PST files when the current one would grow past a
 * size limit. The constructor calls CreatePST, which fills the shared session, store, root-folder
 * and current-file-name fields that later calls depend on. AddItem and both AddFolderItems
 * overloads pass each non-null item to Add. Add first runs the size check, which may switch
 * m_pstFileName to a new split file, then sends the item to a save routine chosen by its class and
 * records its type in the ItemInfo used for the success and failure events. Appointments are
 * imported from an ICS file and saved with a retry on disk-full errors, and setProperties is the
 * fallback when the import throws. CloseExistingSession logs off and releases the COM objects,
 * then nulls the fields.
 */
using TORTEZA.PSTWriter;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CreateParams = TORTEZA.Writer.CreateParams;
using Redemption;
using Logger;
using System.IO;
using System.Runtime.InteropServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        private const string CLASS_NAME = "RedemptionWriter";
        private RDOFolder m_RDOFolderDest;
        private Guid m_guid;
        private string m_strTempFolderPath;
        /// <summary>
        /// Name of the subfolder that AddItem appends to the caller's temporary storage path; it is
        /// also used alone as a relative path when no storage path is given.
        /// </summary>
        private const string m_strTmpFldrName = "Attachments";
        /// <summary>
        /// Appointments whose Size is at or above this limit skip the ICS import and go straight to
        /// setProperties.
        /// </summary>
        private const int MAX_ITEM_SIZE = 52428800;
        /// <summary>
        /// Next candidate number for split file names, starting at 1. It only increases, so every
        /// split after the first gets a higher number than the one before.
        /// </summary>
        private int m_splitPstCount = 1;
        /// <summary>
        /// Size limit for the current PST. The overload that Add calls compares it directly with
        /// byte counts, while the single-argument overload multiplies it by 1024³ before comparing.
        /// </summary>
        private long m_PSTMaxFileSize = CommonMessageLiterals.PSTMaxFileSizeLimit;
        /// <summary>
        /// Path of the PST currently being written. CreatePST replaces it with the path actually
        /// opened, and the split check replaces it again on every rollover.
        /// </summary>
        public string m_pstFileName = null;
        /// <summary>
        /// Path as requested by the caller, never deduplicated. Split file names are built from its
        /// directory and base name, so splits stay next to the requested file and share its base
        /// name.
        /// </summary>
        public string m_originalPSTFileName = null;
        /// <summary>
        /// Redemption session shared by all writes. AddItem checks it for null to decide whether a
        /// store must still be opened.
        /// </summary>
        private RDOSession m_RDOSessionForDest = null;
        private RDOPstStore m_RDOPstStoreDest = null;
        #region constructor
        /// <summary>
        /// Creation of new PST using Redemption.
        /// </summary>
        /// <param name="p_PSTFileMode"></param>
        /// <param name="p_filePath"></param>
        /// <param name="p_PSTMaxFileSize"></param>
        public RedemptionWriter(Mode p_PSTFileMode, string p_filePath, long p_PSTMaxFileSize)
        {
            // Set before CreatePST so the field holds a value even if opening the store throws and
            // is logged. On success CreatePST overwrites it with the real path.
            m_pstFileName = p_filePath;
            CreatePST(p_filePath, p_PSTFileMode);

            // Keeps the requested path even when overwrite mode opened "name(1).pst" or a similar
            // variant.
            m_originalPSTFileName = p_filePath;
            // Assigned after CreatePST returns, so CreatePST itself never reads the size limit.
            m_PSTMaxFileSize = p_PSTMaxFileSize;

            // Fresh identifier for each writer instance.
            m_guid = Guid.NewGuid();
        }
        #endregion

        #region CreatePST
        /// <summary>
        /// Create pst file with the given name and folder path.
        /// </summary>
        /// <param name="p_fileName">PST File Name With Exact Path.</param>
        /// <param name="p_pstFileMode">Mode.</param>
        private void CreatePST(string p_fileName, Mode p_pstFileMode)
        {
            string functionName = "createPST";
            try
            {
                ///File Name To Create
                int index = p_fileName.LastIndexOf('\\');
                ///Folder path
                string FolderPath_Left = p_fileName.Substring(0, index);
                ///PST Name
                string FileName_Right = p_fileName.Substring(index, p_fileName.Length - index);
                ///PST Name may contain invalid characters like * and over writing conditions gets false.
                p_fileName = RemoveInvalidCharsForPST(FileName_Right);
                // FileName_Right starts with the backslash at index. That backslash is in the
                // platform's invalid file-name characters, so RemoveInvalidCharsForPST strips it
                // and this line puts one separator back. A path with no backslash gives index -1,
                // Substring throws, and the outer catch only logs the error, so no store is
                // opened.
                p_fileName = FolderPath_Left + @"\" + p_fileName;
                // APPEND opens the named file with LogonPstStore. Every other mode takes the
                // overwrite branch, which never reuses an existing file and picks a free name
                // instead.
                if (p_pstFileMode == Mode.APPEND)
                {
                    try
                    {
                        if (p_fileName == null)
                        {
                            throw new PSTWriterException(PSTErrorCode.PathNull);
                        }
                        ///Logon the PST And Add Folder And Items to the PST.
                        m_RDOSessionForDest = new RDOSessionClass();
                        // The store's IPM root folder becomes the parent for every folder and item
                        // added later.
                        m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(p_fileName, 2);
                        m_pstFileName = p_fileName;
                        m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
                        if (m_RDOSessionForDest == null)
                        {
                            throw new PSTWriterException(PSTErrorCode.SessionNull);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, functionName + ":::p_pstFileMode == Mode.APPEND ->", " Exception :" + ex);
                    }
                }
                else
                {
                    ///if Mode==Overwrite
                    m_RDOSessionForDest = new RDOSessionClass();
                    // Suffix counter for the overwrite naming loop. Unlike split files, these
                    // names have no space before the parenthesis.
                    int num = 1;
                    try
                    {
                        ///In case of overwrite until file not exist append (2),(3) till unique name.
                        string Path = p_fileName;
                        // Example: if C:\out\box.pst and C:\out\box(1).pst both exist, the loop
                        // tries box(1).pst and then settles on C:\out\box(2).pst. Each candidate
                        // is built from the original p_fileName, so suffixes never stack.
                        while (System.IO.File.Exists(Path))
                        {
                            string fname = System.IO.Path.GetFileNameWithoutExtension(p_fileName);
                            fname = fname + "(" + num++ + ").pst";
                            Path = System.IO.Path.GetDirectoryName(p_fileName);
                            Path += System.IO.Path.DirectorySeparatorChar + fname; //Maintain the extension with the filename
                        }
                        if (m_RDOSessionForDest == null)
                            return;
                        // Store display name is the chosen file name. For example, box(2).pst
                        // becomes box(2) after the ".pst" removal below.
                        string DisplayName = Path.Substring(Path.LastIndexOf('\\') + 1);

                        /// Remove extension from DisplayName if already contails .pst extension, 
                        /// else it will set a new store/folder name as "filename.pst.pst", when logging the .pst with .pst extension
                        if (DisplayName.EndsWith(".pst"))
                            DisplayName = DisplayName.Remove(DisplayName.IndexOf(".pst"), 4);

                        // Opens or creates the store at the deduplicated path. m_pstFileName
                        // records that path so size checks measure the file actually being
                        // written.
                        m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(Path, 2, DisplayName);
                        m_pstFileName = Path;
                        m_RDOPstStoreDest.ValidateIPMTree(); // this is needed to avoid issue when subsequent folder renames are not literally applied
                        m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, functionName + ":::else ->", " Exception :" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in CreatePST is only logged. The session, store or folder
                // fields may still be null afterwards, and callers learn of this only through
                // later failures.
                m_objLogFile.LogError(CLASS_NAME, functionName, " Exception :" + ex);
            }
        }
        #endregion

        #region Remove Invalid Characters To Be Created for FolderNames
        /// <summary>
        /// Strips every character the platform forbids in file names, then colons as well. Null or
        /// empty input is returned unchanged.
        /// </summary>
        private string RemoveInvalidCharsForPST(string p_strName)
        {
            //Remove unwanted characters that can not be created
            if (!string.IsNullOrEmpty(p_strName))
            {
                // Each forbidden character is checked and removed separately, so every occurrence
                // of it disappears, not just the first.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    if (p_strName.Contains(c.ToString()))
                        p_strName = p_strName.Replace(c.ToString(), "");
                }
                p_strName = p_strName.Replace(":", "");
            }
            return p_strName;
        }
        #endregion

        #region AddFolder
        /// <summary>
        /// Add Folder And its SubFolders to the PST.
        /// </summary>
        /// <param name="p_objFolder">SysMessagingItems Folder Class</param>
        /// <returns>Return bool true if success Else faild. </returns>
        public override bool AddFolder(Folder p_objFolder)
        {
            string functionName = "AddFolder";
            bool success = false;
            RDOFolder objRDOFolder = null;
            try
            {
                // A null folder throws here, and the outer catch logs it, so the method returns
                // false without calling CreateRDOFolder.
                if (p_objFolder == null)
                {
                    throw new PSTWriterException(PSTErrorCode.ObjectNull);
                }
                try
                {
                    // CreateRDOFolder does the real work. Success only means it returned a folder
                    // object, and that object is released in the finally block because only its
                    // creation matters here.
                    objRDOFolder = CreateRDOFolder(p_objFolder);
                    if (objRDOFolder != null)
                    {
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, functionName, " Exception :" + ex);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName, ex);
            }
            finally
            {
                // Releases the RCW for the created folder so the COM reference is not held until
                // finalization.
                if (objRDOFolder != null)
                    Marshal.ReleaseComObject(objRDOFolder);
                objRDOFolder = null;
                p_objFolder = null;
            }
            return success;
        }
        #endregion

        #region Split PST If Max File Size Exceeded - with array of params
        /// <summary>
        /// Splits PST into multiple PST's if its size exceeds the limit.
        /// </summary>
        /// <param name="f_messageItem"></param>
        /// <param name="p_Size"></param>
        private void SplitPSTIfMaxSizeExceeded(GenericMessageItem f_messageItem, out long p_Size)
        {
            // p_Size is set to 0 first so the out value is defined even if reading the item's size
            // throws.
            long size = 0;
            p_Size = size;
            FileInfo pstFile = null;
            try
            {
                // Takes the size from the concrete item type. Classes not listed leave size at 0,
                // so they can still trigger a split only if the file alone has reached the limit.
                switch (f_messageItem.m_objIPMClassType)
                {
                    case IPMClassType.IPM_EMAIL:
                        Mail mail = (Mail)f_messageItem;
                        size = mail.Size;
                        break;
                    case IPMClassType.IPM_CONTACT:
                        ContactItem contact = (ContactItem)f_messageItem;
                        size = contact.Size;
                        break;
                    case IPMClassType.IPM_DISTLIST:
                        DistListItem distlist = (DistListItem)f_messageItem;
                        size = distlist.Size;
                        break;
                    case IPMClassType.IPM_APPOINTMENT:
                        AppointmentItem appointment = (AppointmentItem)f_messageItem;
                        size = appointment.Size;
                        break;
                    case IPMClassType.IPM_TASK:
                        TaskItem task = (TaskItem)f_messageItem;
                        size = task.Size;
                        break;
                    case IPMClassType.IPM_NOTE:
                        NoteItem note = (NoteItem)f_messageItem;
                        size = note.Size;
                        break;
                    case IPMClassType.IPM_JOURNAL:
                        JournalItem journal = (JournalItem)f_messageItem;
                        size = journal.Size;
                        break;
                }
                p_Size = size;

                try
                {
                    // The file is measured only when it exists on disk. If it does not, pstFile
                    // stays null and no split happens for this item.
                    if (!(string.IsNullOrEmpty(m_pstFileName)) && System.IO.File.Exists(m_pstFileName))
                    {
                        pstFile = new FileInfo(m_pstFileName);
                        pstFile.Refresh();
                    }

                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "SplitPSTIfMaxSizeExceeded", " Exception At Split:" + ex);
                }
                /// Check not for last added,size of that item should be add after its added.
                if (pstFile != null && !((pstFile.Length + size) < m_PSTMaxFileSize))
                {
                    try
                    {

                        FileInfo originalPstFile = new FileInfo(m_originalPSTFileName);
                        DirectoryInfo dir = originalPstFile.Directory;
                        string Directory = dir.FullName;
                        // Split names put a space before the number. Example: for C:\out\box.pst
                        // with box (1).pst already present, the counter moves to 2, the new file
                        // is C:\out\box (2).pst, and the counter ends at 3.
                        string filename = Path.GetFileNameWithoutExtension(m_originalPSTFileName);
                        //check if already exist if exist (1) then (2)...till does not exist with that count.
                        while (File.Exists(Path.Combine(Directory, filename + " (" + m_splitPstCount + ")" + ".pst")))
                        {
                            m_splitPstCount++;
                        }
                        m_pstFileName = Path.Combine(Directory, filename + " (" + m_splitPstCount + ")" + ".pst");
                        m_splitPstCount++;
                        // m_pstFileName already points at the new file when splitNewPST is called,
                        // so later size checks and saveSysEmailToPST use the split file.
                        splitNewPST(m_pstFileName);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, "SplitPSTIfMaxSizeExceeded::: Else Splitting pst ->", " Exception :" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "SplitPSTIfMaxSizeExceeded", " Exception :" + ex);
            }
            finally
            {
                pstFile = null;
            }
        }
        #endregion

        #region AddFolderItems
        /// <summary>
        /// Add Folder Items To a Particular Folder in PST.
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objItems"></param>
        /// <returns></returns>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            string functionName = "AddFolderItems";
            bool success = false;
            string folderPath = string.Empty;
            string readerId = string.Empty;
            try
            {
                // The folder path is read once, but Add takes it by ref and may rewrite mailbox
                // folder tokens, so later items in the loop see the rewritten path.
                folderPath = p_objFolder.m_folderPath.ToString();
                foreach (GenericMessageItem objProcessingArgs in p_objItems)
                {
                    ItemInfo Info = new ItemInfo();
                    success = false;
                    // Every item gets its own ItemInfo and a reset success flag, so each item
                    // raises exactly one success or failure event.
                    readerId = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                    Info.FolderPath = folderPath;
                    Info.ReaderID = readerId;
                    try
                    {
                        // A null entry skips Add, leaves success false and still raises a failure
                        // event.
                        if (objProcessingArgs != null)
                        {
                            Add(ref success, ref folderPath, objProcessingArgs, ref Info);   //Add item to PST as per itemtype
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, functionName + " Outer", " Exception :" + ex);//ComponentName, MethodName, MessageEventArgs
                    }
                    finally
                    {
                        // Runs in finally so the event fires even when Add throws.
                        if (success)
                        {
                            RaiseOnExportSuccess(Info);
                        }
                        else
                        {
                            Info.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(Info);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName + " Inner", " Exception :" + ex);
            }
            finally
            {
                p_objFolder = null;
            }
            // Reports only the last item's result. With an empty array it returns false, and
            // earlier failures are visible only through the events.
            return success;
        }

        /// <summary>
        /// Add Folder Items To a Particular Folder in PST.
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            string functionName = "AddFolderItems";
            bool success = false;
            string folderPath = string.Empty;
            string readerId = string.Empty;
            // Starts true and flips to false on the first failed item. An empty or null array
            // therefore returns true with no events raised.
            bool allMessagesExported = true;
            try
            {
                folderPath = p_objFolder.m_folderPath.ToString();
                if (p_objParams != null && p_objParams.Length != 0)
                {
                    for (int paramCount = 0; paramCount < p_objParams.Length; ++paramCount)
                    {
                        ItemInfo Info = new ItemInfo();
                        success = false;
                        readerId = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                        Info.FolderPath = folderPath;
                        Info.ReaderID = readerId;
                        try
                        {
                            if (p_objParams[paramCount].objGenericMsgItem != null)
                            {
                                Add(ref success, ref folderPath, p_objParams[paramCount].objGenericMsgItem, ref Info);   //Add item to PST as per itemtype
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, functionName + " Outer", " Exception :" + ex);//ComponentName, MethodName, MessageEventArgs
                        }
                        finally
                        {
                            if (success)
                            {
                                RaiseOnExportSuccess(Info);
                            }
                            else
                            {
                                allMessagesExported = false;
                                Info.ErrorMsg = "Fail To Export";
                                RaiseOnExportFailure(Info);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName + " Inner", " Exception :" + ex);
            }
            finally
            {
                p_objFolder = null;
            }
            // Unlike the other overload, this returns false if any item failed, not just the last
            // one.
            return allMessagesExported;
        }
        #endregion

        #region Split PST If Max File Size Exceeded
        /// <summary>
        /// Splits PST into multiple PST's if its size exceeds the limit.
        /// </summary>
        /// <param name="f_messageItem"></param>
        private void SplitPSTIfMaxSizeExceeded(GenericMessageItem f_messageItem)
        {
            // Same per-type size lookup as the overload Add calls, but the limit is read in
            // gigabytes and the file is measured even when it does not exist.
            long size = 0;
            try
            {
                switch (f_messageItem.m_objIPMClassType)
                {
                    case IPMClassType.IPM_EMAIL:
                        Mail mail = (Mail)f_messageItem;
                        size = mail.Size;
                        break;
                    case IPMClassType.IPM_CONTACT:
                        ContactItem contact = (ContactItem)f_messageItem;
                        size = contact.Size;
                        break;
                    case IPMClassType.IPM_DISTLIST:
                        DistListItem distlist = (DistListItem)f_messageItem;
                        size = distlist.Size;
                        break;
                    case IPMClassType.IPM_APPOINTMENT:
                        AppointmentItem appointment = (AppointmentItem)f_messageItem;
                        size = appointment.Size;
                        break;
                    case IPMClassType.IPM_TASK:
                        TaskItem task = (TaskItem)f_messageItem;
                        size = task.Size;
                        break;
                    case IPMClassType.IPM_NOTE:
                        NoteItem note = (NoteItem)f_messageItem;
                        size = note.Size;
                        break;
                    case IPMClassType.IPM_JOURNAL:
                        JournalItem journal = (JournalItem)f_messageItem;
                        size = journal.Size;
                        break;
                }
                //Get the File Length before adding contents/attachments to the Pst/Outlook file.
                FileInfo pstFile = new FileInfo(m_pstFileName);
                //Gets the fresh/refreshed length.
                pstFile.Refresh();
                //When PST FileSize >= MaxFileSize - 100MB add to New PST
                long spaceToLeaveInPSt = 104857600;
                // Treats m_PSTMaxFileSize as gigabytes and keeps 100 MB in reserve. Example: a
                // value of 2 gives 2 × 1073741824 − 104857600 = 2042626048 bytes.
                long maxFileSizeToCheck = (m_PSTMaxFileSize * 1024L * 1024L * 1024L) - spaceToLeaveInPSt;
                // A new FileInfo throws nothing for a missing path, but reading Length on a
                // missing file throws. The outer catch logs that and no split happens.
                if ((pstFile.Length + size) >= maxFileSizeToCheck)
                {
                    try
                    {

                        FileInfo originalPstFile = new FileInfo(m_originalPSTFileName);
                        DirectoryInfo dir = originalPstFile.Directory;
                        string Directory = dir.FullName;
                        string filename = Path.GetFileNameWithoutExtension(m_originalPSTFileName);
                        //check if already exist if exist (1) then (2)...till does not exist with that count.
                        while (File.Exists(Path.Combine(Directory, filename + " (" + m_splitPstCount + ")" + ".pst")))
                        {
                            m_splitPstCount++;
                        }
                        // Same naming and counter rules as the other overload, so both paths draw
                        // from one shared sequence of numbers.
                        m_pstFileName = Path.Combine(Directory, filename + " (" + m_splitPstCount + ")" + ".pst");
                        m_splitPstCount++;
                        splitNewPST(m_pstFileName);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, "SplitPSTIfMaxSizeExceeded::: Else Splitting pst ->", " Exception :" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "SplitPSTIfMaxSizeExceeded", " Exception :" + ex);
            }
        }
        #endregion

        #region AddItem
        /// <summary>
        /// Single Item add to the PST From Search.
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool success = false;
            string customPath = string.Empty;
            string readerId = string.Empty;
            string folderPath = string.Empty;
            ItemInfo Info = new ItemInfo();
            try
            {
                // Opens a store lazily when no session exists. The target is ShortFolderPath
                // joined with the mailbox name plus ".pst", opened in APPEND mode.
                if (m_RDOSessionForDest == null)
                {
                    String customPstPath = p_objParams.ShortFolderPath + Path.DirectorySeparatorChar + p_objFolder.m_strMailboxName + ".pst";
                    CreatePST(customPstPath, Mode.APPEND);
                }
                // This early return still runs the finally block, so a failure event is raised for
                // the missing folder.
                if (p_objFolder == null)
                    return false;
                if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                    folderPath = p_objFolder.m_folderPath.ToString();
                ///For the attachments in Messages to get saved temporarily
                ///while they get added to the PST..

                if (!string.IsNullOrEmpty(p_objParams.TempStorageFolderPath))
                {
                    // Trailing separators are trimmed before one is added back. Example: D:\tmp\
                    // becomes D:\tmp\Attachments, not D:\tmp\\Attachments.
                    m_strTempFolderPath = p_objParams.TempStorageFolderPath.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar + m_strTmpFldrName;
                }
                else
                {
                    // With no storage path, the folder is relative and resolves against the
                    // process's current directory.
                    m_strTempFolderPath = m_strTmpFldrName;
                }

                // Creates the attachment folder on each call if it is missing.
                // Directory.CreateDirectory also creates any missing parent directories.
                if (!System.IO.Directory.Exists(m_strTempFolderPath))
                    System.IO.Directory.CreateDirectory(m_strTempFolderPath);
                try
                {
                    // Failures while reading the reader ID are swallowed, so Info may keep empty
                    // folder and reader values while the export still goes ahead.
                    readerId = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                    Info.FolderPath = folderPath;
                    Info.ReaderID = readerId;
                }
                catch
                {
                }
                if (p_objParams != null)
                {
                    if (p_objParams.objGenericMsgItem != null)
                    {
                        Add(ref success, ref folderPath, p_objParams.objGenericMsgItem, ref Info);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "AddItem", ex);
            }
            finally
            {
                // The outcome event is raised once per call, whether the item was saved, skipped
                // or the call threw.
                if (success)
                {
                    RaiseOnExportSuccess(Info);
                }
                else
                {
                    Info.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(Info);
                }
            }
            return success;
        }
        #endregion

        #region Add MessagingItem To PST
        private void Add(ref bool f_itemCreated, ref string FolderPath, GenericMessageItem f_messageItem, ref ItemInfo f_InfoObj)
        {
            Mail objMail = null;
            long sizeInBytes = 0;
            // The size check runs before any save, so an item that would push the file past the
            // limit goes into the new split file.
            SplitPSTIfMaxSizeExceeded(f_messageItem, out sizeInBytes);
            // Re-arms the inherited flag that the appointment save loop tests, so a retry that was
            // stopped for a previous item does not block this one.
            DiskFullContinue = true;
            switch (f_messageItem.m_objIPMClassType)
            {
                case IPMClassType.IPM_EMAIL:
                    objMail = (Mail)f_messageItem;
                    string emlFilePath = objMail.m_strEMLFilePath;
                    //Get EntryID
                    string currentEntryId = null;
                    // Mailbox system-folder tokens are renamed to Outlook folder names. Example:
                    // Mail\($Inbox)\Old becomes Mail\Inbox\Old. FolderPath is passed by ref, so
                    // the caller's variable changes too.
                    if (!string.IsNullOrEmpty(FolderPath))
                    {
                        if (FolderPath.Contains("($Inbox)"))
                            FolderPath = FolderPath.Replace("($Inbox)", "Inbox");
                        if (FolderPath.Contains("($Sent)"))
                            FolderPath = FolderPath.Replace("($Sent)", "Sent Items");
                        if (FolderPath.Contains("($Drafts)"))
                            FolderPath = FolderPath.Replace("($Drafts)", "Drafts");
                    }
                    // Emails are written from their EML file into the file named by m_pstFileName,
                    // which may have just changed because of a split.
                    f_itemCreated = saveSysEmailToPST(objMail, emlFilePath, FolderPath, m_pstFileName, out currentEntryId, false);
                    f_InfoObj.Subject = objMail.Subject;
                    f_InfoObj.Type = ItemType.IPM_EMAIL;
                    f_InfoObj.EmlPath = objMail.m_strEMLFilePath;
                    break;

                case IPMClassType.IPM_CONTACT:
                    f_itemCreated = SaveContactToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_CONTACT;
                    break;
                case IPMClassType.IPM_DISTLIST:
                    f_itemCreated = SaveDistListToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_DISTLIST;
                    break;
                case IPMClassType.IPM_APPOINTMENT:
                    f_itemCreated = SaveAppointmentToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_APPOINTMENT;
                    // For appointments the ICS file path is reported in the EmlPath slot, so
                    // events point at the source file that was imported.
                    f_InfoObj.EmlPath = ((AppointmentItem)f_messageItem).ICSPath;
                    break;
                case IPMClassType.IPM_TASK:
                    f_itemCreated = SaveTaskItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_TASK;
                    break;
                case IPMClassType.IPM_NOTE:
                    f_itemCreated = SaveNoteItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_NOTE;
                    break;
                case IPMClassType.IPM_JOURNAL:
                    f_itemCreated = SaveJournalItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.IPM_JOURNAL;
                    break;
            }
            f_messageItem = null;
        }
        #endregion

        #region Check For Drive Full
        /// <summary>
        /// Check If Available free spcace is lessthan the message size to be added,
        /// inform user to free the space on that drive.
        /// </summary>
        /// <param name="p_ItemSize"></param>
        /// <returns></returns>
        private bool checkForDriveFull(long p_ItemSize)
        {
            bool isThere200 = false;
            try
            {
                string driveStr = m_pstFileName;
                // The first three characters give the drive root, for example "C:\" from
                // C:\out\box.pst. A UNC path makes DriveInfo throw, and the catch only logs it.
                driveStr = driveStr.Substring(0, 3); //Get Drive Name.
                DriveInfo myDrive = new DriveInfo(driveStr);
                // Raises the drive-full event when free space is smaller than the item size. The
                // method continues either way.
                if (myDrive.TotalFreeSpace < p_ItemSize)
                {
                    RaiseOnExportDriveFull();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "checkForDriveFull", " Exception :" + ex);
            }
            return isThere200;
        }
        #endregion

        #region clean up
        private void CloseExistingSession()
        {
            // Logs off only a session that is still logged on before releasing it. Setting each
            // field to null lets AddItem's null check open a fresh store later.
            if (m_RDOSessionForDest != null)
            {
                if (m_RDOSessionForDest.LoggedOn)
                {
                    m_RDOSessionForDest.Logoff();
                }
                Marshal.ReleaseComObject(m_RDOSessionForDest);
                m_RDOSessionForDest = null;
            }
            if (m_RDOPstStoreDest != null)
            {
                Marshal.ReleaseComObject(m_RDOPstStoreDest);
                m_RDOPstStoreDest = null;
            }
            // The root folder is released last, after the session and store that produced it.
            if (m_RDOFolderDest != null)
            {
                Marshal.ReleaseComObject(m_RDOFolderDest);
                m_RDOFolderDest = null;
            }
        }
        #endregion

        #region Appointment
        /// <summary>
        /// Save Appointment TO PST.
        /// </summary>
        /// <param name="p_messageItem"></param>
        /// <param name="FolderPath"></param>
        private bool SaveAppointmentToPST(GenericMessageItem p_messageItem, string FolderPath)
        {
            string functionName = "SaveAppointmentToPST";
            RDOFolder objRDOFolder = null;
            RDOAppointmentItem objRDOAppointmentItem = null;
            RDOItems objRDOItems = null;
            AppointmentItem objAppointmentItem = null;
            string ICSPath = null;
            bool success = false;
            try
            {
                // Resolves or creates the target folder from the path string. The returned RCW is
                // released in finally.
                objRDOFolder = CreateFolderIfNotPresent(FolderPath);
                objAppointmentItem = (AppointmentItem)p_messageItem;
                if (objAppointmentItem != null)
                {
                    ICSPath = objAppointmentItem.ICSPath;
                    // ICS import is used only when a path exists and the item is under
                    // MAX_ITEM_SIZE. Otherwise the else branch builds the appointment from
                    // properties.
                    if (!string.IsNullOrEmpty(ICSPath) && objAppointmentItem.Size < MAX_ITEM_SIZE)
                    {
                        objRDOItems = objRDOFolder.Items;
                        // A new appointment is added to the folder's Items collection, then filled
                        // by Import and persisted by Save.
                        objRDOAppointmentItem = (RDOAppointmentItem)objRDOItems.Add(rdoItemType.olAppointmentItem);
                        // If Import throws, or an exception escapes the save loop, the catch below
                        // falls back to setProperties and counts that as success. A save loop that
                        // ends with success false throws nothing, so it does not trigger the
                        // fallback.
                        try
                        {
                            objRDOAppointmentItem.Import(ICSPath, (int)rdoSaveAsType.olICal);
                            // On MAPI_E_NOT_ENOUGH_DISK the drive-full event is raised and Save is
                            // tried again for as long as DiskFullContinue stays true. Any other
                            // error is logged and ends the loop.
                            while (DiskFullContinue)
                            {
                                try
                                {
                                    objRDOAppointmentItem.Save();
                                    success = true;
                                    break;
                                }
                                catch (Exception eError)
                                {
                                    if (eError.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                    {
                                        RaiseOnExportDriveFull();
                                    }
                                    else
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, functionName, eError);
                                        success = false;
                                        break;
                                    }
                                    success = false;
                                }
                            }
                        }
                        catch
                        {
                            ///If exception occurs while processing ICS  
                            ///Then add Appointment contents as Text File..But dont fail the Import here
                            if (setProperties(objAppointmentItem, objRDOFolder))
                                success = true;
                        }
                    }
                    else
                    {
                        // Large appointments and those without an ICS file go straight to
                        // setProperties, and success follows its result.
                        if (setProperties(objAppointmentItem, objRDOFolder))
                            success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Disk-full errors outside the retry loop, such as during folder creation or item
                // add, still raise the drive-full event before the error is logged.
                if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }

                success = false;
                m_objLogFile.LogError(CLASS_NAME, functionName, " Exception :" + ex);
                success = false;
            }
            finally
            {
                // Each RDO object is released separately, because a failure part way through can
                // leave some of them still null.
                if (objRDOFolder != null)
                {
                    Marshal.ReleaseComObject(objRDOFolder);
                    objRDOFolder = null;
                }
                if (objRDOAppointmentItem != null)
                {
                    Marshal.ReleaseComObject(objRDOAppointmentItem);
                    objRDOAppointmentItem = null;
                }
                if (objRDOItems != null)
                {
                    Marshal.ReleaseComObject(objRDOItems);
                    objRDOItems = null;
                }
                objAppointmentItem = null;
                ICSPath = null;
            }
            return success;
        }
        #endregion
    }
}
