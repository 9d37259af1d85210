/*
 * Resumes an unfinished backup picked from the history screen. InitializeResource fills the view's
 * header and column texts from the shared resource manager in the current app language.
 * GetSerializePath finds the History row whose DateTime matches the chosen entry and deletes it.
 * It then copies that row's counters, selections, last IDs and export type into the shared ViewDTO
 * through setViewDTObj and SetWriterType. Finally it opens the progress view and hands the stored
 * deserialize path to the Manager. The ViewDTO is supplied by the caller, so everything written
 * here lands in state held outside this class.
 */
#region "Namespaces"
using System;
using MailBackup.Common;
using MailBackup.View;
using MailBackup.Model;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Windows.Forms;

#endregion

namespace MailBackup.Presenter
{
    /// <summary>
    /// This Class contains all the business logic of the BackupHistory Form 
    /// Implements the all Button UI functionality
    /// </summary>
    class SysFrmBackupHistoryPresenter
    {
        #region data members

        /// <summary>
        /// Used here only to switch to the progress view when a backup is resumed.
        /// </summary>
        private Navigator m_ObjNavigator;
        /// <summary>
        /// Passed along on navigation, then given the stored deserialize path for the resumed run.
        /// </summary>
        private Manager m_ObjManager;
        /// <summary>
        /// History view whose header label and column header texts InitializeResource sets.
        /// </summary>
        private SysFrmBackupHistory m_ObjBackupHistoryView;
        /// <summary>
        /// Shared state that is filled from a History row. Its nested option DTO and current record
        /// are written directly, so they must already exist when setViewDTObj runs.
        /// </summary>
        private ViewDTO m_objViewDTO;

        #endregion

        /// <summary>
        /// constructor assigns the class objects to class variables
        /// </summary>
        /// <param name="p_ObjNavigator"></param>
        /// <param name="p_ObjManager"></param>
        /// <param name="p_objViewDTO"></param>
        /// <param name="p_ObjBackupHistoryView"></param>
        internal SysFrmBackupHistoryPresenter(Navigator p_ObjNavigator, Manager p_ObjManager, ViewDTO p_objViewDTO,SysFrmBackupHistory p_ObjBackupHistoryView)
        {
            // Only stores the references. Nothing is read or loaded until InitializeResource or
            // GetSerializePath is called.
            m_ObjNavigator = p_ObjNavigator;
            m_ObjManager = p_ObjManager;
            m_objViewDTO = p_objViewDTO;
            m_ObjBackupHistoryView = p_ObjBackupHistoryView;
        }

        /// <summary>
        /// This method read the resouce file and assins the resource to labels
        /// </summary>
        internal void InitializeResource()
        {
            try
            {
                // Reads Common.Common.m_ResourcesManager directly, so SysFrmMainViewPresenter.Init
                // must have created it first. If it is still null, the first GetString throws, the
                // catch only logs it, and no label text is changed.
                PelneFen.ClassResourceManager l_objResourceManager = Common.Common.m_ResourcesManager;
                m_ObjBackupHistoryView.Lbl_HeaderText = l_objResourceManager.GetString("BACKUPHISTORY_LBL_HEADERTEXT", AppSettings.AppLanguage);
                m_ObjBackupHistoryView.DestinationPath = l_objResourceManager.GetString("HISTORY_COL_HEADER_DESTINATION_PATH", AppSettings.AppLanguage);
                m_ObjBackupHistoryView.DateTimeHeaderText = l_objResourceManager.GetString("HISTORY_COL_DATETIME", AppSettings.AppLanguage);
                m_ObjBackupHistoryView.CountHeaderText = l_objResourceManager.GetString("HISTORY_COL_COUNT", AppSettings.AppLanguage);
                m_ObjBackupHistoryView.StatusHeaderText = l_objResourceManager.GetString("HISTORY_COL_HEADER_PROGRESS", AppSettings.AppLanguage);
                m_ObjBackupHistoryView.LblViewPastInfo = l_objResourceManager.GetString("HISTORY_VIEW_PAST_INFO", AppSettings.AppLanguage);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the form keeps whatever text it already
                // had.
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupHistoryPresenter", "InitializeResource", ex);
            }
        }

        /// <summary>
        /// This method get serialize path for particular user name and date time
        /// </summary>
        /// <param name="p_strDateTime"></param>
        internal void GetSerializePath(string p_strDateTime)
        {
            HistoryDetails l_objDetails = null;
            SqlLiteDataBase l_objSqlLiteDataBase = null;
            try
            {
                // Clears the shared pause flag before the resumed run is set up.
                Constants.IsPause = false;
                // Doubles each single quote so the value can sit inside the quoted SQL literal.
                // For example, 12'30 becomes 12''30.
                string l_strDateTime = Convert.ToString(p_strDateTime).Replace("'", "''");
                // The DateTime text is the key that links a History row to its FolderId rows. It
                // must match the yyyy-MM-dd HH:mm:ss format that SaveRecentHisoryDetails writes.
                string l_SelectQuery = "select * from History WHERE DateTime='" + l_strDateTime + "'";
                l_objSqlLiteDataBase = SqlLiteDataBase.GetInstance();
                // The row is read before the delete below, because that delete removes it from
                // History.
                l_objDetails = (HistoryDetails)l_objSqlLiteDataBase.GetSerialisePath(l_SelectQuery);
                string l_strDeleteQuery = "delete  from History where DateTime='" + l_strDateTime + "'";
                // Deleting the row as soon as it is read stops the same entry from being offered
                // for resume again. SaveRecentHisoryDetails in the main view presenter is what
                // inserts History rows with Percentage below 100.
                l_objSqlLiteDataBase.ExecuteQuery(l_strDeleteQuery, l_objSqlLiteDataBase.m_oSQLiteConnection);
                // The ViewDTO is filled before navigating, so the restored settings are already in
                // place when the progress view is opened.
                setViewDTObj(l_objDetails);
                m_ObjNavigator.NavigateToView(ViewNames.SysFrmBackupProgress, m_ObjManager);
                // The Manager receives the saved path only after navigation has happened.
                m_ObjManager.CreateReaderObject(l_objDetails.m_strDeserializePath);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupHistoryPresenter", "GetSerializePath", ex);
            }
        }

        /// <summary>
        /// This method assigns the values fetched from the bseline to class objects
        /// Used to maintain the state of the application to resume the backup
        /// </summary>
        /// <param name="p_objHistoryDet"></param>
        private void setViewDTObj(HistoryDetails p_objHistoryDet)
        {
            // Most values are written to two places, the current record and the backup-options
            // DTO, so the selection flags agree in both.
            try
            {
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath = p_objHistoryDet.m_strDestPath;
                m_objViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName = p_objHistoryDet.m_strUserName;
                m_objViewDTO.m_ObjCurrentRecord.UserName = p_objHistoryDet.m_strUserName;
                m_objViewDTO.m_ObjCurrentRecord.DestinationPath = p_objHistoryDet.m_strDestPath;
                m_objViewDTO.m_ObjCurrentRecord.IsDeleteAfterDownload = p_objHistoryDet.m_IsDeleteAfterDownload;
                // Selected folders come from the FolderId rows that share this entry's DateTime,
                // formatted as yyyy-MM-dd HH:mm:ss. HH is the 24-hour hour, so a time of 2:05:03
                // PM is written 14:05:03.
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders = SqlLiteDataBase.GetInstance().GetFolderIdFromDB("select * from FolderId WHERE DateTime='" + p_objHistoryDet.m_DateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                // The start time is set to now rather than the original start, so the resumed run
                // is timed from this moment.
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtStartDownloadTime = DateTime.Now;
                // Progress percentage and item counts are restored so counting continues from the
                // saved values rather than zero.
                m_objViewDTO.m_ObjCurrentRecord.Percentage = p_objHistoryDet.m_iPer;
                m_objViewDTO.m_ObjCurrentRecord.EmailCount = p_objHistoryDet.m_iEmailCount;
                m_objViewDTO.m_ObjCurrentRecord.CalendarCount = p_objHistoryDet.m_iCalCount;
                m_objViewDTO.m_ObjCurrentRecord.ContactCount = p_objHistoryDet.m_iContCount;
                m_objViewDTO.m_ObjCurrentRecord.DocumentCount = p_objHistoryDet.m_iDocCount;
                m_objViewDTO.m_ObjCurrentRecord.IncrementVal = p_objHistoryDet.m_fIncrementVal;
                m_objViewDTO.m_ObjCurrentRecord.DateTime = p_objHistoryDet.m_DateTime;
                m_objViewDTO.m_ObjCurrentRecord.IsEmailSelect = p_objHistoryDet.m_IsMailSelect;
                m_objViewDTO.m_ObjCurrentRecord.IsCalendarSelect = p_objHistoryDet.m_IsCalendarSelect;
                m_objViewDTO.m_ObjCurrentRecord.IsContactSelect = p_objHistoryDet.m_IsContactSelect;
                m_objViewDTO.m_ObjCurrentRecord.IsDocumentSelect = p_objHistoryDet.m_IsDocSelect;
                // The last calendar, contact and document IDs saved in the row are carried over
                // with the counts.
                m_objViewDTO.m_ObjCurrentRecord.LastCalendarID = p_objHistoryDet.m_LastCalendarId;
                m_objViewDTO.m_ObjCurrentRecord.LastContactID = p_objHistoryDet.m_LastContactId;
                m_objViewDTO.m_ObjCurrentRecord.LastDocumentID = p_objHistoryDet.m_LastDocumentId;
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect = p_objHistoryDet.m_IsMailSelect;
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisCalendarSelect = p_objHistoryDet.m_IsCalendarSelect;
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisContactSelect = p_objHistoryDet.m_IsContactSelect;
                m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisDocSelect = p_objHistoryDet.m_IsDocSelect;
                // The export type is stored in the row as an int and is mapped to the four format
                // flags.
                SetWriterType(p_objHistoryDet.m_ExportType);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so GetSerializePath still goes on to navigate
                // even if only some fields were copied.
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupHistoryPresenter", "setViewDTObj", ex);
            }

        }

        /// <summary>
        /// This method assigns the expot type of the backuped email
        /// </summary>
        /// <param name="p_ExportType"></param>
        private void SetWriterType(int p_ExportType)
        {
            // For a known type, exactly one of the four flags becomes true and the other three
            // false. Any other value hits default and leaves all four flags unchanged.
            switch (p_ExportType)
            {
                case (int)ExportType.EML:
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBEML = true;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMSG = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBPST = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMBOX = false;
                    break;

                case (int)ExportType.MSG:
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBEML = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMSG = true;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBPST = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMBOX = false;
                    break;

                case (int)ExportType.PST:
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBEML = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMSG = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBPST = true;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMBOX = false;
                    break;
                case (int)ExportType.MBOX:
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBEML = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMSG = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBPST = false;
                    m_objViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisRBMBOX = true;
                    break;
                default:
                    break;
            }
        }
    }
}
