/*
 * Presents the backup-options form: it fills the form's captions from localized resources, checks
 * the user's choices held in the shared ViewDTO, works out the progress share of each backup unit,
 * records the selected folders in a SQLite table, and starts the backup. All state flows through
 * m_ObjViewDTO: the form's choices sit in m_ObjSysFrmBackupOptionDTO, and run data such as start
 * time, last IDs and increment go into m_ObjCurrentRecord. ValidateAllFields rejects the choices
 * under which CalculatePercentage would divide by zero or read a null folder list.
 * LoadBackupProgressView switches to the progress view and hands folder scanning to a
 * BackgroundWorker.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MailBackup.Common;
using MailBackup.Model;
using MailBackup.View;
using PelneFen;
using TORTEZA.SysMessagingItems;

namespace MailBackup.Presenter
{
    class SysFrmBackupOptionPresenter
    {
        /// <summary>
        /// Used to switch to the progress view when the backup starts.
        /// </summary>
        private Navigator m_ObjNavigator;
        /// <summary>
        /// Does the folder scan on the worker thread; it is also passed to the progress view.
        /// </summary>
        private Manager m_ObjManager;
        /// <summary>
        /// Shared state between the form and this presenter; the form's choices are read from its
        /// m_ObjSysFrmBackupOptionDTO.
        /// </summary>
        private ViewDTO m_ObjViewDTO;
        /// <summary>
        /// Form whose caption properties InitilizeStringResources sets.
        /// </summary>
        private SysFrmBackupOption m_ObjSysFrmBackupOption;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SysFrmBackupOptionPresenter(SysFrmBackupOption p_objSysFrmBackupOption, Navigator p_ObjNavigator, ViewDTO p_ObjViewDTO, Manager p_ObjManager)
        {
            // Only stores references; nothing is read or checked until a method runs.
            m_ObjSysFrmBackupOption = p_objSysFrmBackupOption;
            m_ObjNavigator = p_ObjNavigator;
            m_ObjViewDTO = p_ObjViewDTO;
            m_ObjManager = p_ObjManager;
        }

        #region Background Worker
        /// <summary>
        /// Empty handler, so completing the scan triggers no follow-up here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void f_objBackWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void f_objBackWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread with the folder list chosen on the form; the scan
                // reports through the shared ViewDTO, not through the worker's progress events.
                m_ObjManager.ScanFolderList(m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders, m_ObjViewDTO);
            }
            catch (Exception p_objExeption)
            {
                // The exception is logged and swallowed, so RunWorkerCompleted sees no error in
                // its event args.
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "f_objBackWorker_DoWork", p_objExeption);
            }
        } 
        #endregion

        /// <summary>
        /// To load Backup Progress View
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void LoadBackupProgressView()
        {
            try
            {
                //Record starting time in dto
                m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtStartDownloadTime = DateTime.Now;
                // The current record gets the same timestamp that InsertFolderIdInDataBase writes
                // into each FolderId row, which ties those rows to this run.
                m_ObjViewDTO.m_ObjCurrentRecord.DateTime = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtStartDownloadTime;

                //resetting document id to null before processing any selected item
                m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID = "";

                //resetting contact id to null before processing any selected item
                m_ObjViewDTO.m_ObjCurrentRecord.LastContactID = "";

                //resetting calendar id to null before processing any selected item
                m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID = "";

                //Navigate to Backup ProgressView
                m_ObjNavigator.NavigateToView(ViewNames.SysFrmBackupProgress, m_ObjManager);

                //Start Backup Get list of folders & upload in background thread
                BackgroundWorker p_objBackWorker = new BackgroundWorker();

                // The worker is a local, so each call starts a new scan and no reference is kept
                // for later cancellation.
                p_objBackWorker.WorkerReportsProgress = true;
                p_objBackWorker.WorkerSupportsCancellation = true;
                // Handlers are wired before RunWorkerAsync so DoWork is subscribed when the worker
                // starts.
                p_objBackWorker.DoWork += new DoWorkEventHandler(f_objBackWorker_DoWork);
                p_objBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_objBackWorker_RunWorkerCompleted);

                if (!p_objBackWorker.IsBusy)
                {
                    // The navigation above has already run, so the progress view is shown before
                    // scanning begins.
                    p_objBackWorker.RunWorkerAsync();
                }
            }
            catch (Exception p_objExeption)
            {
                // Message and stack trace are logged as two entries, and nothing is rethrown, so
                // the caller cannot tell whether the backup started.
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "LoadBackupProgressView", p_objExeption.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "LoadBackupProgressView", p_objExeption.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitilizeStringResources()
        {
            try
            {
                // Each caption is looked up by key in the language held in
                // AppSettings.AppLanguage.
                ClassResourceManager p_objResourceManager = Common.Common.GetResourceManager();
                // If any lookup throws, the catch stops the run, and this caption and the ones
                // after it keep their earlier text.
                m_ObjSysFrmBackupOption.BtnApplyFilterText = p_objResourceManager.GetString("BACKUPFORM_APPLY_FILTER", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnBrowseText = p_objResourceManager.GetString("BACKUPFORM_BROWSE_DESTINATION_PATH", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnContactsText = p_objResourceManager.GetString("BACKUPFORM_BTN_CONTACTS", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnDeleteAfterDownloadText = p_objResourceManager.GetString("BACKUPFORM_DELETE_AFTER_DOWNLOAD", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnDocumentText = p_objResourceManager.GetString("BACKUPFORM_BTN_DOCUMENT", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnMailsText = p_objResourceManager.GetString("BACKUPFORM_BTN_EMAIL", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnEMLText = p_objResourceManager.GetString("BACKUPFORM_FORMAT_EML", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnMboxText = p_objResourceManager.GetString("BACKUPFORM_FORMAT_MBOX", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnMSGText = p_objResourceManager.GetString("BACKUPFORM_FORMAT_MSG", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnPstText = p_objResourceManager.GetString("BACKUPFORM_FORMAT_PST", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnStartText = p_objResourceManager.GetString("BACKUPFORM_START", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnTimeIntervalText = p_objResourceManager.GetString("BACKUPFORM_FILETR_TIMEINTERVALS", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblFromText = p_objResourceManager.GetString("BACKUPFORM_FILETR_TIMEINTERVALS_FROM", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblToText = p_objResourceManager.GetString("BACKUPFORM_FILETR_TIMEINTERVALS_TO", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblSelectDestinationText = p_objResourceManager.GetString("BACKUPFORM_SELECT_DESTINATION", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblSlectCategoryText = p_objResourceManager.GetString("BACKUPFORM_SELECTCATEGARY", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblSelectFormatText = p_objResourceManager.GetString("BACKUPFORM_SELECT_EMAIL_FORMAT", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblSelectFoldersText = p_objResourceManager.GetString("BACKUPFORM_SELECT_FOLDERS", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnCalendarsText = p_objResourceManager.GetString("BACKUPFORM_BTN_CALENDARS", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.TabItemFilterText = p_objResourceManager.GetString("BACKUPFORM_FILTERS", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.TabItemOptionsText = p_objResourceManager.GetString("BACKUPFORM_OPTIONS", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.LblNoteSelectCategoryText = p_objResourceManager.GetString("BACKUPFORM_LBL_NOTE_SELECT_ITEMS_TYPE", AppSettings.AppLanguage);
                m_ObjSysFrmBackupOption.BtnDateFiltersText = p_objResourceManager.GetString("BACKUPFORM_FILETR_OPTIONS", AppSettings.AppLanguage);
            }
            catch (Exception p_objExeption)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "InitilizeStringResources", p_objExeption.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "InitilizeStringResources", p_objExeption.StackTrace);
            }
        }

        /// <summary>
        /// Returns false with a localized p_Message for the first failed check. p_IsOptionError is
        /// true for category and destination errors and false for folder and date errors. It is
        /// left as passed in when the folder list is still null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ValidateAllFields(out string p_Message, ref bool p_IsOptionError)
        {
            p_Message = "";
            try
            {
                // Trailing backslashes are removed from the stored path itself, so "D:\Backup\\"
                // becomes "D:\Backup" for this check and for all later use.
                m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath.TrimEnd('\\');
                string p_SelectedFolder = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath;
                // Uses the shared m_ResourcesManager field, whereas InitilizeStringResources
                // fetches one through GetResourceManager.
                ClassResourceManager p_objResourceManager = Common.Common.m_ResourcesManager;
                // Check order matters: categories, then destination, then folder list, then dates;
                // only the first failure is reported.
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect == false
                    && m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisDocSelect == false
                    && m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisContactSelect == false
                    && m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisCalendarSelect == false)
                {
                    p_IsOptionError = true;
                    p_Message = p_objResourceManager.GetString("MESSAGE_SELECT_ATLEAST_ONE_CATEGORY", AppSettings.AppLanguage);
                    return false;
                }
                else if (String.IsNullOrEmpty(p_SelectedFolder))
                {
                    p_IsOptionError = true;
                    p_Message = p_objResourceManager.GetString("MESSAGE_DESTINATION_PATH_NOT_SELECTED", AppSettings.AppLanguage);
                    return false;
                }
                else if (!Directory.Exists(p_SelectedFolder) || 
                    p_SelectedFolder.StartsWith("\\") || p_SelectedFolder.Contains("\\\\") || p_SelectedFolder.Contains("//"))
                {
                    p_IsOptionError = true;
                    p_Message = p_objResourceManager.GetString("MESSAGE_DESTINATION_PATH_NOT_VALID", AppSettings.AppLanguage);
                    return false;
                }
                else if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders == null)
                {
                    p_Message = p_objResourceManager.GetString("MESSAGE_SELECTION_PROCESS_IN_PROGRESS", AppSettings.AppLanguage);
                    return false;
                }
                else if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders == null || m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders.Count == 0)
                {
                    // An empty folder list blocks only an email backup; documents, contacts or
                    // calendars alone pass with no folders.
                    if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect)
                    {
                        p_IsOptionError = false;
                        p_Message = p_objResourceManager.GetString("MESSAGE_SELECT_ATLEAST_ONE_FOLDER", AppSettings.AppLanguage);
                        return false;
                    }
                }
                // Dates are checked only when filtering and the time-interval option are both on.
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bIsApplyFilter && m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bIsTimeIntervals)
                {
                    // Fails when the To date, by date part alone, is before the From date, or when
                    // the full To date-time is later than now. For example, From 10 March with To
                    // 9 March fails.
                    if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtToDate.Date.CompareTo(m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtFromDate.Date) < 0 ||
                       DateTime.Now.CompareTo(m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtToDate) < 0 ||
                       DateTime.Now.CompareTo(m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtToDate) < 0)
                    {
                        p_IsOptionError = false;
                        p_Message = p_objResourceManager.GetString("MESSAGE_SELECTED_DATE_IS_NOT_PROPER", AppSettings.AppLanguage);
                        return false;
                    }
                }
            }
            catch (Exception p_objExeption)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "ValidateAllFields", p_objExeption.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "ValidateAllFields", p_objExeption.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Splits 100 percent evenly over the backup units: each selected mail folder counts as one
        /// unit, and calendar, contacts and documents each add one. The result is stored in
        /// IncrementVal and returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal float CalculatePercentage()
        {
            float p_fltModulesSelected = 0;
            float p_fltIncrementValue = 0;
            float p_fltHundredPercent = 100;
            try
            {
                    if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect)
                    {
                        // If email is selected and the list is null, the exception is logged and 0
                        // is returned with IncrementVal left unchanged.
                        p_fltModulesSelected = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders.Count;
                    }
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisCalendarSelect)
                {
                    p_fltModulesSelected = p_fltModulesSelected + 1;
                }
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisContactSelect)
                {
                    p_fltModulesSelected = p_fltModulesSelected + 1;
                }
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisDocSelect)
                {
                    p_fltModulesSelected = p_fltModulesSelected + 1;
                }
                // Example: 3 folders plus contacts and calendar give 5 units, so 100 / 5 = 20.
                // With float division, a zero count gives Infinity rather than an exception.
                p_fltIncrementValue = p_fltHundredPercent / p_fltModulesSelected;
                m_ObjViewDTO.m_ObjCurrentRecord.IncrementVal = p_fltIncrementValue;
            }
            catch (Exception p_objException)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "CalculatePercentage", p_objException);
            }
            return p_fltIncrementValue;
        }

        /// <summary>
        /// to insert downloaded folders in database
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InsertFolderIdInDataBase()
        {
            // Creates the FolderId table if it is missing, then inserts one row per selected
            // folder with status 0, stamped with the start time from LoadBackupProgressView.
            try
            {
                SqlLiteDataBase p_objSQlLiteDataBase = SqlLiteDataBase.GetInstance();
                // Column names here, including PerantID, must match whatever reads this table
                // elsewhere.
                string query = "Create table if not exists FolderId(DateTime DateTime,FolderID TEXT,MailBoxId TEXT,ReaderID TEXT,PerantID TEXT,FolderName TEXT,Status INT)";
                p_objSQlLiteDataBase.ExecuteQuery(query, p_objSQlLiteDataBase.m_oSQLiteConnection);
                List<Folder> p_objSelectedFolderL = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders;
                // Each insert is run as its own statement, so an exception stops the loop after
                // earlier folders have been written.
                for (int indexer = 0; indexer < p_objSelectedFolderL.Count; indexer++)
                {
                    FolderID p_objFolderId = p_objSelectedFolderL[indexer].m_objFolderID;
                    // The time is written as "yyyy-MM-dd HH:mm:ss" text, and each text value goes
                    // through EscapeSqlText before it is placed in its quoted literal.
                    query = "insert into FolderId values('" +
                        m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtStartDownloadTime.ToString("yyyy-MM-dd HH:mm:ss") + "','" +
                        EscapeSqlText(p_objFolderId.m_strFolderID) + "','" +
                        EscapeSqlText(p_objFolderId.m_objMailboxId.m_strMailboxID) + "','" +
                        EscapeSqlText(p_objFolderId.m_objMailboxId.m_strReaderID) + "','" +
                        EscapeSqlText(p_objSelectedFolderL[indexer].m_parentFolderID) + "','" +
                        EscapeSqlText(p_objSelectedFolderL[indexer].m_strFolderName) + "'," +
                        0 + ")";

                    p_objSQlLiteDataBase.ExecuteQuery(query, p_objSQlLiteDataBase.m_oSQLiteConnection);
                }
            }
            catch (Exception p_objException)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOptionPresenter", "InsertFolderIdInDataBase", p_objException);
            }
        }

        /// <summary>
        /// Convert.ToString turns a null value into an empty string, and each single quote is
        /// doubled, so O'Neil becomes O''Neil and stays inside its quoted SQL literal.
        /// </summary>
        private static string EscapeSqlText(object p_Value)
        {
            return Convert.ToString(p_Value).Replace("'", "''");
        }
    }
}
