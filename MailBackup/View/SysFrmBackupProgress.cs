#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;

#endregion

namespace MailBackup.View
{
    /// <summary>
    /// Shows the running backup: counts, rate, current folder and progress; pauses and resumes it
    /// </summary>
    public partial class SysFrmBackupProgress : UserControl
    {
        #region Members

        private ViewDTO m_ObjViewDTO;
        private SysFrmBackupProgressPresenter m_ObjPresenter;
        private Dictionary<DOWNLOAD_TYPE, int> m_DictRowIndex = new Dictionary<DOWNLOAD_TYPE, int>();
        private DateTime m_DtStartTime;
        private float m_fPercentage;
        private bool m_bIsPause;

        #endregion

        #region Properties

        internal string LblProgressText { set { lblProgress.Text = value; } }
        internal string LblStatusText { set { lblStatus.Text = value; } }
        internal string DestinationPathHeader { set { lblDestinationHeader.Text = value; } }
        internal string LblCurrentFolderNameText { set { lblCurrentFolderName.Text = value; } }
        internal string LblCountsText { set { lblCounts.Text = value; } }
        internal string LblRateText { set { lblRate.Text = value; } }
        internal string LblUnitText { set { lblUnit.Text = value; } }
        internal string DgvColItemName { set { colItemName.HeaderText = value; } }
        internal string DgvColItemCount { set { colItemCount.HeaderText = value; } }
        internal string BtnPauseText { set { btnPause.Text = value; } }

        #endregion

        #region Constructor

        internal SysFrmBackupProgress(Navigator p_ObjNavigator, ViewDTO p_ObjViewDTO, Manager p_ObjManager)
        {
            InitializeComponent();
            m_ObjViewDTO = p_ObjViewDTO;
            m_ObjPresenter = new SysFrmBackupProgressPresenter(p_ObjNavigator, p_ObjManager, this, p_ObjViewDTO.m_ObjCurrentRecord.TotalCount);
            m_ObjPresenter.OnFolderObjectFound += Presenter_OnFolderObjectFound;
            m_ObjPresenter.OnItemFound += Presenter_OnItemFound;
            m_ObjPresenter.OnDownloadedFolder += Presenter_OnDownloadedFolder;
            m_ObjPresenter.OnDownloadComplete += Presenter_OnDownloadComplete;
            m_ObjPresenter.OnDownloadingStatus += Presenter_OnDownloadingStatus;
            m_ObjPresenter.OnChangedDestPath += Presenter_OnChangedDestPath;
        }

        #endregion

        #region Methods

        private void SysFrmBackupProgress_Load(object sender, EventArgs e)
        {
            PelneFen.ClassResourceManager l_ObjResManager = Common.Common.GetResourceManager();
            History l_ObjRecord = m_ObjViewDTO.m_ObjCurrentRecord;
            m_ObjPresenter.ReadResources();
            lblProgress.ForeColor = Constants.ThemeColor;
            lblDestPath.Text = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath;
            AddItemRow(l_ObjRecord.IsEmailSelect, DOWNLOAD_TYPE.EMAIL, "BACKUPFORM_BTN_EMAIL", l_ObjRecord.EmailCount, l_ObjResManager);
            AddItemRow(l_ObjRecord.IsCalendarSelect, DOWNLOAD_TYPE.CALENDER, "BACKUPFORM_BTN_CALENDARS", l_ObjRecord.CalendarCount, l_ObjResManager);
            AddItemRow(l_ObjRecord.IsContactSelect, DOWNLOAD_TYPE.CONTACT, "BACKUPFORM_BTN_CONTACTS", l_ObjRecord.ContactCount, l_ObjResManager);
            AddItemRow(l_ObjRecord.IsDocumentSelect, DOWNLOAD_TYPE.DOCUMENT, "BACKUPFORM_BTN_DOCUMENT", l_ObjRecord.DocumentCount, l_ObjResManager);
            m_fPercentage = l_ObjRecord.Percentage;
            m_DtStartTime = DateTime.Now;
            ShowCounts();
        }

        private void AddItemRow(bool p_bIsSelected, DOWNLOAD_TYPE p_enmType, string p_strKey, int p_iCount, PelneFen.ClassResourceManager p_ObjResManager)
        {
            if (p_bIsSelected)
            {
                m_DictRowIndex[p_enmType] = dgvItems.Rows.Add(p_ObjResManager.GetString(p_strKey, AppSettings.AppLanguage), p_iCount);
            }
        }

        /// <summary>
        /// Shows the counts, the rate and the progress of the current record
        /// </summary>
        private void ShowCounts()
        {
            History l_ObjRecord = m_ObjViewDTO.m_ObjCurrentRecord;
            lblCountValue.Text = l_ObjRecord.TotalCount.ToString();
            lblRateValue.Text = m_ObjPresenter.CalculateRate(m_DtStartTime, l_ObjRecord.TotalCount);
            pbProgress.Value = l_ObjRecord.Percentage;
            lblPercentage.Text = l_ObjRecord.Percentage + " %";
        }

        /// <summary>
        /// Runs the given update on the view's thread (the manager's events come from its worker threads)
        /// </summary>
        private void RunOnViewThread(MethodInvoker p_ObjMethod)
        {
            try
            {
                if (InvokeRequired)
                    BeginInvoke(p_ObjMethod);
                else
                    p_ObjMethod();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupProgress", "RunOnViewThread", ex);
            }
        }

        #endregion

        #region Presenter Events

        private void Presenter_OnFolderObjectFound(object p_FolderObj)
        {
            RunOnViewThread(delegate { lblCurrentFolderValue.Text = (string)p_FolderObj; });
        }

        private void Presenter_OnItemFound(object p_ItemObj)
        {
            EntryFound l_ObjEntry = (EntryFound)p_ItemObj;
            History l_ObjRecord = m_ObjViewDTO.m_ObjCurrentRecord;
            switch (l_ObjEntry.m_enmDownloadType)
            {
                case DOWNLOAD_TYPE.EMAIL: l_ObjRecord.EmailCount = l_ObjEntry.m_iItemCount; break;
                case DOWNLOAD_TYPE.CALENDER: l_ObjRecord.CalendarCount = l_ObjEntry.m_iItemCount; break;
                case DOWNLOAD_TYPE.CONTACT: l_ObjRecord.ContactCount = l_ObjEntry.m_iItemCount; break;
                case DOWNLOAD_TYPE.DOCUMENT: l_ObjRecord.DocumentCount = l_ObjEntry.m_iItemCount; break;
            }
            RunOnViewThread(delegate
            {
                int l_iRowIndex;
                if (m_DictRowIndex.TryGetValue(l_ObjEntry.m_enmDownloadType, out l_iRowIndex))
                {
                    dgvItems.Rows[l_iRowIndex].Cells[1].Value = l_ObjEntry.m_iItemCount;
                }
                ShowCounts();
            });
        }

        private void Presenter_OnDownloadedFolder()
        {
            m_fPercentage += m_ObjViewDTO.m_ObjCurrentRecord.IncrementVal;
            m_ObjViewDTO.m_ObjCurrentRecord.Percentage = (int)Math.Min(m_fPercentage, 99);
            RunOnViewThread(ShowCounts);
        }

        private void Presenter_OnDownloadComplete(DataTable p_objDataTable)
        {
            m_ObjViewDTO.m_ObjCurrentRecord.Percentage = 100;
            RunOnViewThread(delegate
            {
                btnPause.Enabled = false;
                ShowCounts();
            });
        }

        private void Presenter_OnDownloadingStatus(string p_status)
        {
            RunOnViewThread(delegate { lblStatus.Text = p_status; });
        }

        private void Presenter_OnChangedDestPath(string p_strChangedDestPath)
        {
            RunOnViewThread(delegate { lblDestPath.Text = p_strChangedDestPath; });
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            m_bIsPause = !m_bIsPause;
            m_ObjPresenter.PauseDownloading(m_bIsPause);
            btnPause.Text = Common.Common.GetResourceManager().GetString(m_bIsPause ? "PROGRESS_RESUME_TEXT" : "PROGRESS_PAUSE_TEXT", AppSettings.AppLanguage);
        }

        #endregion
    }
}
