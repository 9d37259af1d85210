/*
 * Bridges the backup Manager and the backup progress view. The constructor subscribes private
 * handlers to seven Manager events, and most handlers simply re-raise a matching presenter event,
 * so the view never subscribes to the Manager itself. Renamed-file notices are instead gathered
 * into a two-column table that is handed to completion subscribers. The view also calls in to
 * pause the run, to load localized label text and to get the export rate shown on screen.
 */
namespace MailBackup.Presenter
{
    using MailBackup.Common;
    using MailBackup.View;
    using System;
    using System.Data;

    internal class SysFrmBackupProgressPresenter
    {
        private Navigator m_ObjNavigator = null;
        private Manager m_ObjManager = null;
        private SysFrmBackupProgress m_ObjSysFrmBackupProgress = null;
        /// <summary>
        /// Rows are only ever added here, one per renamed file, and this same table instance is
        /// what completion subscribers receive.
        /// </summary>
        private DataTable m_DataTableObj = null;
        /// <summary>
        /// Count given at construction and subtracted from the running total in CalculateRate, so
        /// the rate reflects only items beyond it.
        /// </summary>
        private int m_OldExportedItemCount;

        /// <summary>
        /// Each event is raised from its matching Manager handler below, so subscribers run
        /// synchronously on whatever thread the Manager raises its own event.
        /// </summary>
        internal event FolderObjectFound OnFolderObjectFound;
        internal event ItemFound OnItemFound;
        internal event DownloadedFolder OnDownloadedFolder;
        internal event DownloadComplete OnDownloadComplete;
        internal event DownloadingStatus OnDownloadingStatus;
        internal event ChangedDestPath OnChangedDestPath;

        /// <summary>
        /// Method to read and assign Text to controls for localization
        /// </summary>
        internal void ReadResources()
        {
            // Every lookup passes AppSettings.AppLanguage as the culture, so that setting must be
            // final before this runs for the labels to match it.
            PelneFen.ClassResourceManager l_ObjResManager = Common.GetResourceManager();

            this.m_ObjSysFrmBackupProgress.LblCountsText = l_ObjResManager.GetString("BACKUPPROGRESS_COUNT", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.LblCurrentFolderNameText = l_ObjResManager.GetString("BACKUPPROGRESS_CUREENT_FOLDER_NAME", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.LblRateText = l_ObjResManager.GetString("BACKUPPROGRESS_RATE", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.BtnPauseText = l_ObjResManager.GetString("PROGRESS_PAUSE_TEXT", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.LblProgressText = l_ObjResManager.GetString("BACKUPPROGRESS_LBL_PROGRESS", AppSettings.AppLanguage);
            // The status label joins two looked-up strings with a spaced bar separator.
            this.m_ObjSysFrmBackupProgress.LblStatusText = l_ObjResManager.GetString("FOLDERVIEW_LBL_STATUS", AppSettings.AppLanguage) + "     |     " + l_ObjResManager.GetString("FOLDERVIEW_LBL_STATUS_CONNECTED_VALUE", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.LblUnitText = l_ObjResManager.GetString("PROGRESS_RATE_UNIT", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.DgvColItemName = l_ObjResManager.GetString("BACKUPPROGRESS_GRID_COL_ITEMNAME", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.DgvColItemCount = l_ObjResManager.GetString("BACKUPPROGRESS_GRID_COL_COUNT", AppSettings.AppLanguage);
            this.m_ObjSysFrmBackupProgress.DestinationPathHeader = l_ObjResManager.GetString("BACKUPPROGRESS_DESTINATION_PATH", AppSettings.AppLanguage);
        }

        /// <summary>
        /// Constructor to initialize var
        /// </summary>
        /// <param name="p_ObjNavigator"></param>
        /// <param name="p_ObjManager"></param>
        /// <param name="p_ObjSysFrmBackupProgress"></param>
        /// <param name="p_oldExportedItemCount"></param>
        internal SysFrmBackupProgressPresenter(Navigator p_ObjNavigator, Manager p_ObjManager, SysFrmBackupProgress p_ObjSysFrmBackupProgress, int p_oldExportedItemCount)
        {
            this.m_ObjNavigator = p_ObjNavigator;
            this.m_ObjManager = p_ObjManager;
            this.m_ObjSysFrmBackupProgress = p_ObjSysFrmBackupProgress;
            // The table and its columns are built before RegisterManagerEvents, so a rename event
            // cannot arrive before the columns exist.
            this.m_DataTableObj = new DataTable();
            this.m_OldExportedItemCount = p_oldExportedItemCount;

            //Add columns to Datatable to hold original and changed file paths
            this.m_DataTableObj.Columns.Add("Original File Path", typeof(string));
            this.m_DataTableObj.Columns.Add("Changed File Path", typeof(string));

            this.RegisterManagerEvents();
        }

        /// <summary>
        /// Forward the Status to the view
        /// [OnUpdateStatus Event Handler Method]
        /// </summary>
        /// <param name="p_status">Status msg to be shown</param>
        private void Manager_OnUpdateStatus(string p_status)
        {
            try
            {
                // The null check skips raising when nobody subscribed; any exception from a
                // subscriber is caught and logged here instead of reaching the Manager.
                if (OnDownloadingStatus != null)
                {
                    OnDownloadingStatus(p_status);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "Manager_OnUpdateStatus", ex);
            }
        }

        /// <summary>
        /// Export Task is completed, pass the changed file paths on
        /// </summary>
        private void Manager_OnDownloadCompleted()
        {
            // This handler has no try block, so an exception from a completion subscriber
            // propagates back into the Manager's raise.
            if (OnDownloadComplete != null)
            {
                OnDownloadComplete(this.m_DataTableObj);
            }
        }

        /// <summary>
        /// Notify that a folder has been downloaded
        /// </summary>
        private void Manager_OnDownloadFolder()
        {
            try
            {
                if (OnDownloadedFolder != null)
                {
                    // Takes no arguments, so subscribers learn only that a folder finished, not
                    // which one.
                    OnDownloadedFolder();
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "m_ObjManager_OnDownloadFolder", ex);
            }
        }

        internal void PauseDownloading(bool p_IsPause)
        {
            try
            {
                // Passes the flag straight to the Manager; a failure there is logged and the view
                // gets no sign of it.
                m_ObjManager.PauseDownlodProcess(p_IsPause);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "PauseDownloading", ex);
            }
        }

        /// <summary>
        /// Event Handler to Add Original and Changed file path in to Error Tab DataTable
        /// </summary>
        /// <param name="p_ObjExportInfo"></param>
        private void Manager_eFileNameChanged(TORTEZA.Writer.ExportFileInfo p_ObjExportInfo)
        {
            try
            {
                // Values go in the order of the two columns made in the constructor: original name
                // first, changed name second.
                this.m_DataTableObj.Rows.Add(p_ObjExportInfo.OriginalFileName, p_ObjExportInfo.ChangedFileName);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "Manager_eFileNameChanged", ex);
            }
        }

        /// <summary>
        /// Event Handler to forward a found item
        /// </summary>
        /// <param name="p_objEntry">Found item</param>
        private void Manager_OnItemFound(Object p_objEntry)
        {
            try
            {
                if (OnItemFound != null)
                {
                    OnItemFound(p_objEntry);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "Manager_OnItemFound", ex);
            }
        }

        /// <summary>
        /// Event handler to update current downloading folder path
        /// </summary>
        /// <param name="p_FolderPath">current downloading folder path</param>
        private void Manager_OnFolderFound(object p_FolderPath)
        {
            String strFolderPath = "";

            try
            {
                // A null argument casts to a null string; a non-string argument throws
                // InvalidCastException, which is logged as two entries, message and stack trace.
                strFolderPath = (string)p_FolderPath;
                if (OnFolderObjectFound != null)
                {
                    OnFolderObjectFound(strFolderPath);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "m_ObjManager_OnFolderFound", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "m_ObjManager_OnFolderFound", ex.StackTrace);
            }
        }

        /// <summary>
        /// Update Destination path
        /// </summary>
        /// <param name="p_strChangedDestPath"></param>
        private void Manager_eUpdateDestPath(string p_strChangedDestPath)
        {
            try
            {
                if (OnChangedDestPath != null)
                {
                    OnChangedDestPath(p_strChangedDestPath);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "Manager_eUpdateDestPath", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "Manager_eUpdateDestPath", ex.StackTrace);
            }
        }

        /// <summary>
        /// This function is used to register events for Manager.
        /// </summary>
        private void RegisterManagerEvents()
        {
            try
            {
                // If one subscription throws, the ones after it are skipped and only the log shows
                // it.
                this.m_ObjManager.OnDownloadFolder += Manager_OnDownloadFolder;
                this.m_ObjManager.OnCurrentFolder += Manager_OnFolderFound;
                this.m_ObjManager.OnItemFound += Manager_OnItemFound;
                this.m_ObjManager.OnDownloadCompleted += Manager_OnDownloadCompleted;
                this.m_ObjManager.OnUpdateStatus += Manager_OnUpdateStatus;
                this.m_ObjManager.eFileNameChanged += Manager_eFileNameChanged;
                this.m_ObjManager.eUpdateDestPath += Manager_eUpdateDestPath;
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "RegisterManagerEvents", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "RegisterManagerEvents", ex.StackTrace);
            }
        }

        /// <summary>
        /// Load SysFrmBackupProgress
        /// </summary>
        internal void LoadBackupProgressView()
        {
            try
            {
                // The same Manager instance this presenter listens to is passed to the navigator
                // along with the view name.
                this.m_ObjNavigator.NavigateToView(ViewNames.SysFrmBackupProgress, this.m_ObjManager);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "LoadBackupProgressView", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "LoadBackupProgressView", ex.StackTrace);
            }
        }

        /// <summary>
        /// Calculates the Export Rate
        /// Formula:Total exported items/minute
        /// </summary>
        /// <param name="p_StartTime">Start time of folder export</param>
        /// <param name="p_TotalExportExportedItem">Total exported items</param>
        /// <returns></returns>
        internal string CalculateRate(DateTime p_StartTime, int p_TotalExportExportedItem)
        {
            decimal iRatePerMinute = 0;

            try
            {
                // Elapsed time is floored to whole seconds, so under one second it is zero and the
                // division below throws DivideByZeroException; the catch logs it and the method
                // returns "0".
                decimal iSeconds = (decimal)Math.Floor((DateTime.Now - p_StartTime).TotalSeconds);

                // Example: started 30 s ago, total 150, old count 60 gives (150 - 60) * 60 / 30 =
                // 180 items per minute. A total below the old count yields a negative rate.
                iRatePerMinute = ((decimal)p_TotalExportExportedItem - m_OldExportedItemCount) * 60 / (iSeconds);
                // Rounded to two decimals; the ToString below formats with the current culture's
                // decimal separator.
                iRatePerMinute = Math.Round(iRatePerMinute, 2);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgressPresenter", "CalculateRate", ex);
            }

            return iRatePerMinute.ToString();
        }

        /// <summary>
        /// Delegate types for the presenter's events; the folder delegate takes object, though its
        /// handler always passes a string.
        /// </summary>
        internal delegate void ChangedDestPath(string p_strChangedDestPath);
        internal delegate void DownloadComplete(DataTable p_objDataTable);
        internal delegate void DownloadedFolder();
        internal delegate void DownloadingStatus(string p_status);
        internal delegate void FolderObjectFound(object p_FolderObj);
        internal delegate void ItemFound(object p_ItemObj);
    }
}
