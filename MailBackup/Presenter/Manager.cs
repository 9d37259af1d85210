/*
 * Coordinates one mailbox export. A reading manager pulls folders and items from the server and
 * raises events, and this presenter passes them on to the view through its own events. Each found
 * item is pushed onto a per-user queue held in a hashtable, and a writer thread drains that queue
 * into a writing manager in the format picked from the backup options: PST, MSG, MBOX, or EML
 * otherwise. The expected order is ReadUserMailBox (or CreateReaderObject when resuming) to build
 * the reader and register the queue, then ScanFolderList to create the writer and run the mail,
 * calendar, contact and document stages. The static flags in Constants (IsPause, IsExporting,
 * IsComplete) are shared by these threads and decide when scanning stops and when the writer
 * thread exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;
using MailBackup.Common;
using System.Threading;
using TORTEZA.Reader;
using TORTEZA.Writer;
using MailBackup.Model;
using Logger;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;
using MailBackup.View;
using System.ComponentModel;

namespace MailBackup.Presenter
{
    internal class Manager
    {
        #region Members.
        /// <summary>
        /// Replaced by each ReadUserMailBox or CreateReaderObject call, and its events are
        /// subscribed again by RegisterReaderManagerEvents each time.
        /// </summary>
        private MailBackup.Model.ReadingManager m_ObjReaderMang = null;
        /// <summary>
        /// Created by CreateWriterObject. The reader's PST folder and item events call into it
        /// without a null check, so it has to exist before those events fire.
        /// </summary>
        private MailBackup.Model.WritingManager m_ObjWriterMang = null;
        /// <summary>
        /// Maps a user name to the Queue of found items waiting for the writer, and the hashtable
        /// itself is the lock object for enqueue and dequeue. ReadMailbox and CreateReaderObject
        /// clear it and then add one entry, so only the current user's queue is present.
        /// </summary>
        private Hashtable m_HTUserIdNQue = null;
        /// <summary>
        /// Most recently started writer thread. DeQueItems compares Thread.CurrentThread with this
        /// field to tell whether a newer writer has replaced it.
        /// </summary>
        private Thread m_objWriterThread = null;

        /// <summary>
        /// Set by ReadUserMailBox and read by most methods for the login name, the options and the
        /// current record. A call made before it is set throws a null access that is caught and
        /// logged.
        /// </summary>
        private ViewDTO m_ObjViewDTO = null;

        #endregion
        #region Delegates

        /// <summary>
        /// These events are raised on whichever thread raised the underlying reader, writer or
        /// worker event; nothing here marshals them to another thread.
        /// </summary>
        internal delegate void FolderFound(object p_ItemObj);
        internal event FolderFound OnFolderFound;

        internal delegate void ItemFound(object p_objEntry);
        internal event ItemFound OnItemFound;

        internal delegate void CurrentDownloadFolder(object p_objEntry);
        internal event CurrentDownloadFolder OnCurrentFolder;

        internal delegate void DownloadFolder();
        internal event DownloadFolder OnDownloadFolder;

        internal delegate void DownloadCompleted();
        internal event DownloadCompleted OnDownloadCompleted;

        internal delegate void UpdateStatus(string p_DownloadStatus);
        internal event UpdateStatus OnUpdateStatus;

        internal delegate void FileNameChanged(ExportFileInfo p_ObjExportInfo);
        internal event FileNameChanged eFileNameChanged;

        /// <summary>
        /// Raised only when GetNewDestPath had to pick a numbered folder because the user folder
        /// already existed.
        /// </summary>
        internal delegate void UpdateDestPath(string p_strChangedDestPath);
        internal event UpdateDestPath eUpdateDestPath;

        #endregion
        #region Constructor
        internal Manager()
        {
            LogManager.ActiveLog.LogMessage("TORTEZA", "Exported Email Accessor", "", "", "Manager.Manager", "EXECUTION STARTED", "", "");
            // The hashtable is created once and reused across runs; later runs only clear and
            // refill it.
            m_HTUserIdNQue = new Hashtable();
        }

        #endregion
        #region Writer Manager Events
        /// <summary>
        /// This event will emit from the writing manager to notified new item added
        /// </summary>
        /// <param name="p_ObjExportInfo"></param>
        private void WriterMang_eFileNameChanged(ExportFileInfo p_ObjExportInfo)
        {
            try
            {
                // The null check covers a view that has not subscribed, and an exception thrown by
                // the subscriber is logged here instead of reaching the writing manager.
                if (eFileNameChanged != null)
                {
                    eFileNameChanged(p_ObjExportInfo);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "WriterMang_eFileNameChanged", exp);
            }
        }
        #endregion
        #region Reader Manager Events
        private void ReaderMang_OnDownloadCompleted()
        {
            try
            {
                // Completion goes through DownloadComplete, so its pause check and flag updates
                // also apply when the reader finishes on its own.
                DownloadComplete();
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReaderMang_OnDownloadCompleted", exp);
            }
        }
        private void ReaderMang_OnStatus(string p_StatusVal)
        {
            try
            {
                // Status text is passed through unchanged; a missing subscriber simply drops it.
                if (OnUpdateStatus != null)
                {
                    OnUpdateStatus(p_StatusVal);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReaderMang_OnStatus", exp);
            }
        }
        /// <summary>
        /// This event will emit from reading manager if folders is added to the current tree
        /// then this folder should be added to PST updating list.
        /// </summary>
        /// <param name="p_ObjFolder"></param>
        private void ReaderMang_OnUpdatePstFolders(Folder p_ObjFolder)
        {
            // There is no try block here, so an exception, including one from a null writer
            // manager, goes back to the reading manager that raised the event.
            m_ObjWriterMang.AddFolder(p_ObjFolder);
        }
        /// <summary>
        /// This event will emit from reading manager if mail is added to the current folder
        /// then the same mail should be added ot PST updating list
        /// </summary>
        /// <param name="p_CreateParams"></param>
        /// <param name="p_ObjFolder"></param>
        internal bool ReaderMang_OnUpdatePstItems(CreateParams p_CreateParams, Folder p_ObjFolder)
        {
            // The writer's AddItems result is returned unchanged to the reading manager. As in the
            // folder handler above, any exception propagates to the caller.
            return m_ObjWriterMang.AddItems(p_CreateParams, p_ObjFolder);
        }
        /// <summary>
        /// This event will emit from Reading Manager while retrieving the folder objects
        /// and notifies to grid and tree views in the form.
        /// </summary>
        /// <param name="p_FolderObj"></param>
        private void ReaderMang_OnFolderFound(object p_FolderObj)
        {
            // The cast runs outside the try, so a payload that is not a string throws back to the
            // reading manager instead of being logged. The name is raised on OnCurrentFolder, not
            // on OnFolderFound.
            string p_strFolderName = (string)p_FolderObj;
            try
            {

                if (OnCurrentFolder != null)
                {
                    OnCurrentFolder(p_strFolderName);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReaderMang_OnFolderFound", exp);
            }
        }
        /// <summary>
        ///  This event will emit from Reader Manager while retrieving the new item from server object
        ///  and notifies to grid and tree views in the form.
        /// </summary>
        /// <param name="p_iItemCount"></param>
        /// <param name="p_enmDownload_Type"></param>
        private void ReaderMang_OnOtherItemFound(int p_iItemCount, DOWNLOAD_TYPE p_enmDownload_Type)
        {
            try
            {
                // Wraps the count and type with the login user name so the view can attribute the
                // progress; this needs m_ObjViewDTO to be set.
                EntryFound p_obj_EntryFound = new EntryFound(p_iItemCount, p_enmDownload_Type, m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName);

                if (OnItemFound != null)
                {
                    OnItemFound(p_obj_EntryFound);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "m_ObjReaderMang_OnOtherItemFound", exp);
            }
        }
        /// <summary>
        /// This event will emit from Reading Manager while retrieving the new item from server object
        /// and notifies to grid and tree views in the form and this item will be en queued for writing.
        /// </summary>
        /// <param name="p_ItemObj"></param>
        private void ReaderMang_OnItemFound(object p_ItemObj)
        {
            try
            {
                // Items are not written here. They are queued for the writer thread, so reading
                // from the server does not wait on disk writes.
                EnQueItems(p_ItemObj);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "m_ObjReaderMang_OnItemFound", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "m_ObjReaderMang_OnItemFound", exp.StackTrace);
            }
        }
        /// <summary>
        /// This event will emit from the Reading Manager whiling retrieving the folder Objects.
        /// </summary>
        /// <param name="p_FolderObj"></param>
        private void ReaderMang_OnFolderObjectFound(object p_FolderObj)
        {
            try
            {
                // Unlike ReaderMang_OnFolderFound, this passes the folder object through unchanged
                // on OnFolderFound.
                if (OnFolderFound != null)
                {
                    OnFolderFound(p_FolderObj);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "m_ObjReaderMang_OnFolderObjectFound", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "m_ObjReaderMang_OnFolderObjectFound", exp.StackTrace);
            }
        }
        /// <summary>
        /// This event will emit from the writing manager to notified new item added
        /// </summary>
        /// <param name="p_Obj"></param>
        private void WriterMang_onItemFound(object p_Obj)
        {
            int p_objEntry = 0;
            try
            {
                // The writer sends a boxed int count, and unboxing any other type throws and is
                // logged. Writer progress is always reported as DOWNLOAD_TYPE.EMAIL.
                p_objEntry = (int)p_Obj;
                EntryFound p_obj_EntryFound = new EntryFound(p_objEntry, DOWNLOAD_TYPE.EMAIL, m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName);

                if (OnItemFound != null)
                {
                    OnItemFound(p_obj_EntryFound);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "WriterMang_onItemFound", exp);
            }
        }
        /// <summary>
        /// This event will emit from the Reading manger after downloading the folder.
        /// It is to intimate the UI
        /// </summary>
        private void ReaderMang_OnAfterDownloadFolder()
        {
            try
            {
                // Raised once per finished folder so the view can advance its folder progress.
                if (OnDownloadFolder != null)
                {
                    OnDownloadFolder();
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReaderMang_OnAfterDownloadFolder ", exp);
            }
        }
        /// <summary>
        /// This event will emit from the Reading manger while enumerating the folders
        /// It is to intimate the UI currently which folder is enumerating
        /// </summary>
        /// <param name="p_objEntry"></param>
        private void ReaderMang_OnCurrentFolder(object p_objEntry)
        {
            try
            {
                // Same target event as ReaderMang_OnFolderFound, but the object is forwarded
                // without a cast.
                if (OnCurrentFolder != null)
                {
                    OnCurrentFolder(p_objEntry);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "", exp);
            }
        }

        #endregion
        #region Instance 
        /// <summary>
        /// This method will return the Queue for the current logged in user
        /// </summary>
        /// <param name="p_strUserName"></param>
        /// <returns></returns>
        internal Queue GetQue(string p_strUserName)
        {
            Queue p_Que = null;
            try
            {
                // An unknown user gives null instead of an exception, so a queue must already be
                // registered by ReadMailbox or CreateReaderObject.
                if (this.m_HTUserIdNQue.ContainsKey(p_strUserName))
                {
                    p_Que = (Queue)this.m_HTUserIdNQue[p_strUserName];
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "GetQue", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "GetQue", exp.StackTrace);
            }
            return p_Que;
        }
        private void EnQueItems(object p_ItemObj)
        {
            string p_strUserName = string.Empty;
            Queue p_Que = null;
            try
            {
                // The queue is looked up by the login name, which must match the key that
                // ReadMailbox or CreateReaderObject registered.
                p_strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                p_Que = GetQue(p_strUserName);
                // Locks the hashtable, the same object DeQueItems locks around Dequeue, because a
                // plain Queue is not safe for a concurrent enqueue and dequeue.
                lock (m_HTUserIdNQue)
                {
                    p_Que.Enqueue(p_ItemObj);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "EnQueItems", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "EnQueItems", exp.StackTrace);
            }
        }
        #endregion
        #region Reader & Writer Threads

        /// <summary>
        /// This method will registered with all events of Writing Manager
        /// </summary>
        private void RegisterWriterManagerEvents()
        {
            try
            {		
                // Called once per newly built WritingManager, so each new writer gets one
                // subscription per event.
                m_ObjWriterMang.onItemFound += new MailBackup.Model.WritingManager.ItemFound(WriterMang_onItemFound);
                m_ObjWriterMang.eFileNameChanged += new WritingManager.FileNameChanged(WriterMang_eFileNameChanged);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "RegisterWriterManagerEvents", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "RegisterWriterManagerEvents", exp.StackTrace);
            }
        }
        /// <summary>
        /// This method will registered with all events of Reading Manager
        /// </summary>
        private void RegisterReaderManagerEvents()
        {
            try
            {
                // Runs right after a new ReadingManager is built. The two OnUpdatePst handlers
                // send folders and items straight to the writer manager, while OnItemFound goes
                // through the queue.
                m_ObjReaderMang.OnItemFound += new MailBackup.Model.ReadingManager.ItemFound(ReaderMang_OnItemFound);
                m_ObjReaderMang.OnFolderObjectFound += new ReadingManager.FolderObjectFound(ReaderMang_OnFolderObjectFound);
                m_ObjReaderMang.OnOtherItemFound += new ReadingManager.OtherItemFound(ReaderMang_OnOtherItemFound);
                m_ObjReaderMang.OnUpdatePstFolders += new ReadingManager.OnUpdatePstFolder(ReaderMang_OnUpdatePstFolders);
                m_ObjReaderMang.OnUpdatePstItems += new ReadingManager.OnUpdatePstItem(ReaderMang_OnUpdatePstItems);
                m_ObjReaderMang.OnCurrentFolder += new ReadingManager.CurrDownloadFolder(ReaderMang_OnCurrentFolder);
                m_ObjReaderMang.OnAfterDownloadFolder += new ReadingManager.AfterDownloadFolder(ReaderMang_OnAfterDownloadFolder);
                m_ObjReaderMang.OnStatus += new ReadingManager.Status(ReaderMang_OnStatus);
                m_ObjReaderMang.OnDownloadCompleted += new ReadingManager.DownloadCompleted(ReaderMang_OnDownloadCompleted);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "RegisterReaderManagerEvents", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "RegisterReaderManagerEvents", exp.StackTrace);
            }
        }
        internal void ReadUserMailBox(ViewDTO p_ObjViewDTO)
        {
            string p_strUserName = string.Empty;
            string p_strPassword = string.Empty;

            try
            {
                // Stored first because the ReadingManager constructor and ReadMailbox both read
                // from it.
                m_ObjViewDTO = p_ObjViewDTO;
                m_ObjReaderMang = new ReadingManager(m_ObjViewDTO);
                RegisterReaderManagerEvents();

                ReadThreadData p_ReadThreadData = new ReadThreadData();
                p_ReadThreadData.m_strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                p_ReadThreadData.m_strPassWord = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strPassword;

                // Called directly rather than on a new thread, so login and the initial Scan run
                // on the caller's thread even though a thread-data object is built.
                ReadMailbox(p_ReadThreadData);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReadUserMailBox", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReadUserMailBox", exp.StackTrace);
            }
        }
        private ExportType checkExportType(ViewDTO p_ObjViewDTO)
        {
            ExportType _ExportType = ExportType.EML;
            try
            {
                // A failure here, such as a null record, falls back to EML. In CreateWriterObject
                // this value is replaced soon after, because WriteMailbox overwrites the thread
                // data's type with GetWriterType.
                _ExportType = (ExportType)p_ObjViewDTO.m_ObjCurrentRecord.ExportType;
            }
            catch (Exception _Exception)
            {
               MessageConst.m_ExceptionLogger.LogError("Manager->", "checkCategory :: ", _Exception.Message);
            }
            return _ExportType;
        }
        internal void ScanFolderList(List<Folder> p_ObjFolderList, ViewDTO p_ObjViewDTO)
        {
            string p_strPassWord = string.Empty;
            string p_strUserName = string.Empty;
            string p_strDestPathUser = string.Empty;
            bool f_IsDirectoryChanged = false;
            try
            {
                // Resetting the shared flags starts a new export. The writer thread keeps waiting
                // while IsExporting is true, and each stage below is skipped once IsPause becomes
                // true.
                Constants.IsPause = false;
                Constants.IsExporting = true;
                p_strUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                p_strDestPathUser = m_ObjViewDTO.m_ObjCurrentRecord.DestinationPath + "\\" + m_ObjViewDTO.m_ObjCurrentRecord.UserName;

                // If that folder already exists, a numbered sibling is created instead and the
                // flag is set to true.
                p_strDestPathUser = GetNewDestPath(p_strDestPathUser, ref f_IsDirectoryChanged);

                if (eUpdateDestPath != null)
                {

                    if (f_IsDirectoryChanged)
                    {
                        eUpdateDestPath(p_strDestPathUser);
                    }
                }
                // Both the options DTO and the current record point at the final folder before the
                // writer is created, because CreateWriterObject and DeQueItems read the path from
                // them.
                m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath = p_strDestPathUser;
                m_ObjViewDTO.m_ObjCurrentRecord.DestinationPath = p_strDestPathUser;

                // Creates and initialises the writer and, when email is selected, starts the
                // writer thread before any mail is read, so queued items are written while reading
                // goes on.
                CreateWriterObject(p_ObjViewDTO, p_strUserName, p_strDestPathUser);

                // The filter copies the chosen categories, format flags, delete-after-download,
                // throttling slot and destination path.
                Filter f_Filter = new Filter();
                // From here the user name comes from the login info, so the reader calls use the
                // login name, while the destination folder above used the record's name.
                p_strUserName = p_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                p_strPassWord = p_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strPassword;
                f_Filter.f_bisEmailSelect = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect;
                f_Filter.f_bisCalendarSelect = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisCalendarSelect;
                f_Filter.f_bisContactSelect = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisContactSelect;
                f_Filter.f_bisDocSelect = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisDocSelect;
                f_Filter.f_bisRBEML = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBEML;
                f_Filter.f_bisRBMBOX = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMBOX;
                f_Filter.f_bisRBMSG = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMSG;
                f_Filter.f_bisRBPST = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBPST;
                f_Filter.f_bIsDeleteAfterDownload = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bIsDeleteAfterDownload;
                f_Filter.f_DTThrottleVal = p_ObjViewDTO.m_ObjSysFrmThrottlingDTO.m_DTObjTimeSlot;
                f_Filter.f_strDestPath = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath;

                // Dates are copied only when time intervals are enabled; otherwise the filter
                // keeps its own default dates.
                if (p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bIsTimeIntervals)
                {
                    f_Filter.f_DtFromDate = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtFromDate;
                    f_Filter.f_DtToDate = p_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtToDate;
                }

                if (f_Filter.f_bisEmailSelect && !Constants.IsPause)
                {
                    FolderwiseDownload(p_ObjFolderList, p_strUserName, f_Filter);
                }
                // A pause during mail download returns here, skipping the skipped-mail list,
                // logout, the later stages and temp cleanup.
                if (Constants.IsPause)
                    return;

                // Gathered after all mail folders and before logout.
                m_ObjReaderMang.GetSkippedMailList();

                if (!Constants.IsPause)
                {
                    m_ObjReaderMang.Logout();
                }
                // Each stage runs only if it is selected and no pause is set, and its Last...ID
                // marker is set to Complete right after. getSerializePath copies these markers
                // into the saved history.
                if (f_Filter.f_bisCalendarSelect && !Constants.IsPause)
                {
                    CalendarDownload(p_strUserName, p_strPassWord, p_strDestPathUser, f_Filter.f_bisRBPST);

                }
                // IsPause is checked again after the stage, so a pause requested during
                // CreateICSFile leaves the marker unset.
                if (f_Filter.f_bisCalendarSelect && !Constants.IsPause)
                {
                    m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID = "Complete";
                }
                if (f_Filter.f_bisContactSelect && !Constants.IsPause)
                {
                    ContactDownload(p_strUserName, p_strPassWord, p_strDestPathUser, f_Filter.f_bisRBPST);
                }
                if (f_Filter.f_bisContactSelect && !Constants.IsPause)
                {
                    m_ObjViewDTO.m_ObjCurrentRecord.LastContactID = "Complete";
                }
                if (f_Filter.f_bisDocSelect && !Constants.IsPause)
                {
                    DocumentDownload(p_strDestPathUser);
                }
                if (f_Filter.f_bisDocSelect && !Constants.IsPause)
                {
                    m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID = "Complete";
                }
                // DownloadComplete sets IsComplete and clears IsExporting, which lets the writer
                // thread stop waiting and leave once its queue is empty.
                if (!Constants.IsPause)
                    DownloadComplete();
                // The temp folder sits next to the executing assembly. The reader deletes its temp
                // EML files first because Directory.Delete without recursion throws on a folder
                // that still has content, and that failure is swallowed below.
                String strTempPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\TORTEZATemp";
                m_ObjReaderMang.DeleteTempEmlFiles(strTempPath);
                try
                {
                    if (Directory.Exists(strTempPath))
                    {
                        Directory.Delete(strTempPath);
                    }
                }
                catch
                {
 
                }

            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager->", "ScanFolderList :: ", exp.Message);
            }
        }
        private void DownloadComplete()
        {
            try
            {
                // Nothing changes while paused, which keeps IsExporting true. With no subscriber
                // the flags stay unchanged as well, so the writer thread keeps waiting.
                if (OnDownloadCompleted != null && !Constants.IsPause)
                {
                    Constants.IsComplete = true;
                    Constants.IsExporting = false;
                    OnDownloadCompleted();
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager->", "DownloadComplete :: ", exp.Message);
            }
        }
        private static string GetNewDestPath(string f_strDestPathUser, ref bool IsChanged)
        {
            // If the folder does not exist, it is created and the path is returned unchanged with
            // the flag false.
            IsChanged = false;
            if (!Directory.Exists(f_strDestPathUser))
            {
                Directory.CreateDirectory(f_strDestPathUser);
            }
            else
            {
                IsChanged = true;
                int value = 1;
                string strNewPath = f_strDestPathUser;
                while (Directory.Exists(strNewPath) || File.Exists(strNewPath))
                {
                    strNewPath = f_strDestPathUser + "(" + ++value + ")";
                }
                f_strDestPathUser = strNewPath;
                Directory.CreateDirectory(f_strDestPathUser);
            }
            return f_strDestPathUser;

        }
        private void CreateWriterObject(ViewDTO p_ObjViewDTO, string p_strUserName, string p_strDestPathUser)
        {
            try
            {
                // The writer gets the selected folder list and the record's email count.
                m_ObjWriterMang = new WritingManager
                    (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders, m_ObjViewDTO.m_ObjCurrentRecord.EmailCount);
                RegisterWriterManagerEvents();

                WriteThreadData p_WriteThreadData = new WriteThreadData();
                p_WriteThreadData.m_strUserName = p_strUserName;
                // The destination comes from the current record: the folder ScanFolderList just
                // chose, or the saved path when resuming.
                p_WriteThreadData.m_strDestPath = m_ObjViewDTO.m_ObjCurrentRecord.DestinationPath;
                p_WriteThreadData.m_enmExportType = checkExportType(p_ObjViewDTO);

                // Runs synchronously so the writer is initialised before the writer thread can
                // dequeue anything.
                WriteMailbox(p_WriteThreadData);
                // If the record has no email selected, no writer thread is started to drain the
                // queue.
                if (m_ObjViewDTO.m_ObjCurrentRecord.IsEmailSelect)
                {
                    StartWriterThread();
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "CreateWriterObject", exp);
            }
        }
        /// <summary>
        /// Starts the writer thread; it writes once the one before it has left the queue
        /// </summary>
        private void StartWriterThread()
        {
            // The new thread first joins the previous writer thread, so it starts dequeuing only
            // after the old one has ended. Storing the new thread in the field is what lets the
            // old one see it has been replaced.
            Thread l_objPrevThread = m_objWriterThread;
            m_objWriterThread = new Thread(() => { if (l_objPrevThread != null) l_objPrevThread.Join(); DeQueItems(); });
            m_objWriterThread.Start();
        }
        private void CalendarDownload(string f_strUserName, string f_strPassword, string f_strDestPathUser, bool p_bIsPst)
        {
            try
            {
                // The PST option flag is passed through unchanged, and a failure is logged so the
                // contact and document stages still run.
                m_ObjReaderMang.CreateICSFile(f_strUserName, f_strPassword, f_strDestPathUser, p_bIsPst);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "CalendarDownload", exp);
            }
        }
        internal void PauseDownlodProcess(bool p_IsPause)
        {
            try
            {
                // The shared flag is set first so the scanning loops and the writer thread see it.
                // On resume, a new writer thread is started that waits for the old one to end.
                Constants.IsPause = p_IsPause;
                if (!p_IsPause)
                {
                    StartWriterThread();
                }
                // PauseDownloading runs on its own thread with the bool boxed as its argument, so
                // this method returns without waiting for it.
                Thread _thread = new Thread(m_ObjReaderMang.PauseDownloading);
                _thread.Start(p_IsPause);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "PauseDownlodProcess", exp);
            }
        }
        private void ContactDownload(string f_strUserName, string f_strPassword, string f_strDestPathUser, bool p_IsPst)
        {
            try
            {
                // As with calendars, the PST flag is passed through unchanged and a failure only
                // logs.
                m_ObjReaderMang.CreateVCard(f_strUserName, f_strPassword, f_strDestPathUser, p_IsPst);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ContactDownload", exp);
            }
        }
        private void DocumentDownload(string f_strDestPathUser)
        {
            try
            {
                // Documents are given the user folder and no PST flag.
                m_ObjReaderMang.DownloadDocs(f_strDestPathUser);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "DocumentDownload", exp);
            }
        }
        /// <summary>
        /// This method will call to resume the download
        /// </summary>
        internal void CreateReaderObject(string p_strDeserializePath)
        {
            string p_strUserName = string.Empty;
            Queue p_Que = null;
            try
            {
                // This resume path relies on m_ObjViewDTO having been set by an earlier
                // ReadUserMailBox.
                p_strUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                p_Que = new Queue();

                m_ObjReaderMang = new ReadingManager(m_ObjViewDTO);

                RegisterReaderManagerEvents();

                // The map is emptied before the reader loads the saved state, and the new queue is
                // keyed by the record's user name. DeQueItems and EnQueItems look it up by the
                // login user name, so both names must match.
                m_HTUserIdNQue.Clear();
                m_ObjReaderMang.IntializeReader(p_strDeserializePath);
                m_HTUserIdNQue.Add(p_strUserName, p_Que);
                // The work runs on a BackgroundWorker. A newly created worker is never busy, so
                // RunWorkerAsync is reached each time.
                BackgroundWorker f_objBackWorker = new BackgroundWorker();
                f_objBackWorker.WorkerReportsProgress = true;
                f_objBackWorker.WorkerSupportsCancellation = true;
                f_objBackWorker.DoWork += new DoWorkEventHandler(f_objBackWorker_DoWork);
                if (!f_objBackWorker.IsBusy)
                {
                    f_objBackWorker.RunWorkerAsync();
                }

            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "CreateReaderObject", exp);
            }
        }
        void f_objBackWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The flags are reset on the worker thread before the writer is created, because
                // the writer thread stops waiting as soon as IsExporting is false.
                Constants.IsExporting = true;
                Constants.IsPause = false;

                string f_strUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                string f_strDestPathUser = m_ObjViewDTO.m_ObjCurrentRecord.DestinationPath;
                CreateWriterObject(m_ObjViewDTO, f_strUserName, f_strDestPathUser);
                // Scanning resumes from the state that IntializeReader loaded from the deserialize
                // path.
                m_ObjReaderMang.ScanFolderItems();
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "f_objBackWorker_DoWork", exp);
            }
        }
        private void FolderwiseDownload(List<Folder> p_ObjFolderList, string f_strUserName, Filter f_ObjFilter)
        {
            try
            {
                if (!Constants.IsPause)
                {
                    int p_intErrorCode = 0;
                    foreach (Folder _objFolder in p_ObjFolderList)
                    {
                        try
                        {
                            // The error code is reset for each folder, so a failure in one folder
                            // does not affect the next folder's notification.
                            p_intErrorCode = 0;
                            if (!Constants.IsPause)
                            {
                                // In demo mode, once the shared mail count reaches 100, the
                                // remaining folders are not read, but each one still raises
                                // OnDownloadFolder.
                                if (MailBackup.Common.Constants.IsDemoVersion && MailBackup.Common.Constants.m_MailCount >= 100)
                                {
                                    if (OnDownloadFolder != null && !Constants.IsPause && p_intErrorCode != 1 && p_intErrorCode != 4)
                                    {
                                        OnDownloadFolder();
                                    }
                                    continue;
                                }
                                if (OnCurrentFolder != null)
                                {
                                    OnCurrentFolder(_objFolder.m_strFolderName);
                                }
                                // IsPause is checked right after, so a pause requested during this
                                // folder ends the loop without reporting the folder as downloaded.
                                m_ObjReaderMang.GetFolderItems(f_strUserName, _objFolder.m_objFolderID, f_ObjFilter);
                                if (Constants.IsPause)
                                    break;
                                p_intErrorCode = m_ObjReaderMang.GetLastErrorCode();

                                // A connect error or a wrong user name or password suppresses the
                                // per-folder notification, and the loop moves on to the next
                                // folder.
                                if (OnDownloadFolder != null && !Constants.IsPause && p_intErrorCode != (int)ErrorCode.E_CONNECT && p_intErrorCode != (int)ErrorCode.E_WRONG_UNPASS)
                                {
                                    OnDownloadFolder();
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (Exception exp)
                        {
                            // A failing folder is logged and the loop continues with the next one.
                            MessageConst.m_ExceptionLogger.LogError("Manager", "FolderwiseDownload::foreach :: ", exp);
                        }
                    }
                    // Server mails are deleted only after every folder has been processed, and
                    // only when no pause happened.
                    if (f_ObjFilter.f_bIsDeleteAfterDownload && !Constants.IsPause)
                    {
                        m_ObjReaderMang.DeleteServerMails();
                    }
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "FolderwiseDownload", exp);
            }
        }
        /// <summary>
        /// This method will call to retrieve the current downloading particulars 
        /// </summary>
        internal string getSerializePath(string p_strUserName, ref History p_CurrentHistory)
        {
            string _pathSave = string.Empty;
            try
            {
                // Setting IsPause and clearing IsExporting first stops the scan loops and lets the
                // writer thread stop waiting before the reader returns its save path.
                Constants.IsPause = true;
                Constants.IsExporting = false; 
                _pathSave = m_ObjReaderMang.getSerializePath(p_strUserName);
                // Copies the per-stage Complete markers that ScanFolderList set into the caller's
                // history, so they are kept along with the saved path.
                p_CurrentHistory.LastContactID = this.m_ObjViewDTO.m_ObjCurrentRecord.LastContactID;
                p_CurrentHistory.LastCalendarID = this.m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID;
                p_CurrentHistory.LastDocumentID = this.m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID;
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "getSerializePath", exp);
            }
            return _pathSave;
        }
        /// <summary>
        /// This method will call while starting the reader thread
        /// </summary>
        /// <param name="p_ObjThreadData"></param>
        internal void ReadMailbox(object p_ObjThreadData)
        {
            string p_strUserName = string.Empty;
            string p_strPassWord = string.Empty;
            Queue p_Que = null;
            // The reader is always initialised with the admin flag set.
            bool p_IsAdmin = true;
            try
            {
                p_Que = new Queue();
                ReadThreadData p_ObjReadThreadData = (ReadThreadData)p_ObjThreadData;
                p_strUserName = p_ObjReadThreadData.m_strUserName;
                p_strPassWord = p_ObjReadThreadData.m_strPassWord;

                // Only one user queue is kept. Any earlier entry is dropped, and the new queue is
                // registered after the reader is initialised and before Scan, so items found
                // during Scan have a queue.
                if (m_HTUserIdNQue.Count > 0)
                {
                    m_HTUserIdNQue.Clear();
                }
                m_ObjReaderMang.IntializeReader(p_strUserName, p_strPassWord, p_IsAdmin);
                m_HTUserIdNQue.Add(p_strUserName, p_Que);
                m_ObjReaderMang.Scan(p_strUserName);
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReadMailbox", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "ReadMailbox", exp.StackTrace);
            }
        }
        /// <summary>
        /// This method will call while starting the Writer thread
        /// </summary>
        /// <param name="p_ObjWriteThreadData"></param>
        internal void WriteMailbox(object p_ObjWriteThreadData)
        {
            WriteThreadData p_WriteThreadData = null;
            string p_strUserName = string.Empty;
            string p_strDestPathUser = string.Empty;
            // The type is computed outside the try and stored on the record as an int. DeQueItems
            // later compares this stored value with EML to decide whether to release the writer.
            ExportType p_enmExportType =  GetWriterType();
            m_ObjViewDTO.m_ObjCurrentRecord.ExportType = (int)p_enmExportType;
            string p_strDestPath = string.Empty;
            try
            {
                p_WriteThreadData = (WriteThreadData)p_ObjWriteThreadData;
                p_WriteThreadData.m_enmExportType = p_enmExportType;
                p_strUserName = p_WriteThreadData.m_strUserName;
                p_strDestPathUser = p_WriteThreadData.m_strDestPath;

                p_strDestPath = p_strDestPathUser;

                // For PST, the writer is initialised only when email, calendar or contacts are
                // selected. MSG and MBOX are always initialised, and EML initialises nothing here.
                if (p_enmExportType == ExportType.PST)
                {
                    if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect || m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisCalendarSelect
                        || m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisContactSelect)
                    {
                        m_ObjWriterMang.IntializeWriter(p_strDestPath, GetWriterType(), p_strUserName, p_strDestPathUser);
                    }
                }
                else if (p_enmExportType == ExportType.MSG || p_enmExportType == ExportType.MBOX)
                {
                    m_ObjWriterMang.IntializeWriter(p_strDestPath, GetWriterType(), p_strUserName, p_strDestPathUser);
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "WriteMailbox", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "WriteMailbox", exp.StackTrace);
            }
        }
        private ExportType GetWriterType()
        {
            try
            {
                // The radio flags are checked in the order PST, MSG, MBOX, with EML as the
                // fallback when none is set or the options are missing; for example, PST and MSG
                // both true give PST.
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBPST)
                {
                    return ExportType.PST;
                }
                else if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMSG)
                {
                    return ExportType.MSG;
                }
                else if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMBOX)
                {
                    return ExportType.MBOX;
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "GetWriterType", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "GetWriterType", exp.StackTrace);
            }
            return ExportType.EML;
        }
        /// <summary>
        /// This method will handling Queue which hod the Message objects
        /// </summary>
        internal void DeQueItems()
        {
            string p_strUserName = string.Empty;
            string p_strDestPathUser = string.Empty;
            string p_strDestPath = string.Empty;
            Queue p_Que = null;
            object p_objItem = null;
            try
            {
                // The event is never signalled, so WaitOne acts as a 500 ms pause between queue
                // checks.
                ManualResetEvent objWaitEvent = new ManualResetEvent(false);
                p_strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                p_strDestPathUser = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath;
                if (m_HTUserIdNQue.ContainsKey(p_strUserName))
                {
                    // If the user has no queue, p_Que stays null and the first Count access below
                    // throws; the inner catch logs it.
                    p_Que = (Queue)m_HTUserIdNQue[p_strUserName];
                }
                while (true)
                {
                    try
                    {
                        // Waits while the queue is empty and an export is running. Once
                        // IsExporting becomes false it stops waiting, even if the queue is empty.
                        while (((p_Que != null) && (0 == p_Que.Count)) && Constants.IsExporting)
                        {
                            objWaitEvent.WaitOne(500, false);
                        }
                        // Same lock as EnQueItems, so Count and Dequeue see a consistent queue.
                        lock (m_HTUserIdNQue)
                        {
                            if (p_Que.Count > 0)
                            {
                                p_objItem = p_Que.Dequeue();
                            }
                        }
                        // With the demo limit reached, the reader's stop runs on another thread
                        // and this writer leaves the loop, going straight to the finally block.
                        if (MailBackup.Common.Constants.IsDemoVersion && MailBackup.Common.Constants.m_MailCount >= 100)
                        {
                            Thread thStopDownloading = new Thread(this.m_ObjReaderMang.stop);
                            thStopDownloading.Start();
                            break;
                        }
                        if (p_objItem != null)
                        {
                            // Writes to the destination path read once when this thread started.
                            m_ObjWriterMang.AddItem(p_objItem, p_strDestPathUser);
                        }
                        // After completion, a pause, or replacement by a newer writer thread, the
                        // loop still drains what is left and exits only once the queue is empty.
                        if (Constants.IsComplete || Constants.IsPause || m_objWriterThread != Thread.CurrentThread)
                        {
                            if (0 == p_Que.Count)
                            {
                                break;
                            }
                        }
                        // Clearing the item keeps a pass that dequeues nothing from writing the
                        // previous item a second time.
                        if (p_objItem != null)
                        {
                            p_objItem = null;
                        }
                    }
                    catch (Exception exp)
                    {
                        MessageConst.m_ExceptionLogger.LogError("Manager", "DeQueItems", exp.Message);
                    }
                }
            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("Manager", "DeQueItems", exp.Message);
                MessageConst.m_ExceptionLogger.LogError("Manager", "DeQueItems", exp.StackTrace);
            }
            finally
            {
                if (p_objItem != null)
                {
                    p_objItem = null;
                }
                // The writer is released only when no export is running and the stored format is
                // not EML, so a writer thread that ends during an active export leaves the writer
                // open.
                if (!Constants.IsExporting && m_ObjViewDTO.m_ObjCurrentRecord.ExportType != (int)MailBackup.Common.ExportType.EML)
                {
                    this.m_ObjWriterMang.ReleaseWriter();
                }
            }
        }
        internal void ResetUserQueue()
        {
            // Drops every user queue along with any items not yet written. A writer thread that
            // already holds its queue reference keeps using that queue.
            m_HTUserIdNQue.Clear();
        }
        #endregion

    }
}
