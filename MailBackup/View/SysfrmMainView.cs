using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;

namespace MailBackup
{
    /// <summary>
    /// Main window: the tool bar and the host of the view that the Navigator raises
    /// </summary>
    public partial class SysfrmMainView : Form
    {
        #region Members

        private Manager m_ObjManager;
        private Navigator m_ObjNavigator;
        private SysFrmMainViewPresenter m_ObjPresenter;
        private string m_strUserName = string.Empty;

        #endregion

        #region Properties

        internal string ToolStripBtnHomeText { set { toolStripBtnHome.Text = value; } }
        internal string ToolStripBtnBackupText { set { toolStripBtnBackup.Text = value; } }
        internal string ToolStripBtnPrefText { set { toolStripBtnPref.Text = value; } }
        internal string ToolStripBtnAboutUsText { set { toolStripBtnAboutUs.Text = value; } }
        internal string ToolStripBtnHelpText { set { toolStripBtnHelp.Text = value; } }
        internal string ToolStripBtnSupportText { set { toolStripBtnSupport.Text = value; } }
        internal string ToolStripBuyText { set { toolStripBuy.Text = value; } }
        internal string ToolStripBtnBuyText { set { toolStripBtnBuy.Text = value; } }
        internal string ToolStripBtnLogoutText { set { toolStripBtnLogout.Text = value; } }

        #endregion

        #region Constructor

        public SysfrmMainView(string p_strEmailId, string p_strKeyCode)
        {
            InitializeComponent();
            m_ObjManager = new Manager();
            m_ObjNavigator = new Navigator();
            m_ObjPresenter = new SysFrmMainViewPresenter(this, m_ObjNavigator, m_ObjManager);
            m_ObjNavigator.OnUpdateUI += Navigator_OnUpdateUI;
            m_ObjNavigator.OnUpdateUserName += Navigator_OnUpdateUserName;
            m_ObjNavigator.OnFolderListFound += Navigator_OnFolderListFound;
            m_ObjNavigator.OnChangeResourceFile += m_ObjPresenter.ReadResources;
            m_ObjPresenter.ReadAppSetting();
            m_ObjPresenter.Init();
            m_ObjPresenter.ReadResources();
            Text = AppSettings.ProductTitle;
        }

        #endregion

        #region Navigator Events

        private void Navigator_OnUpdateUI(ViewNames p_View, object p_ObjView)
        {
            try
            {
                Control l_ObjView = (Control)p_ObjView;
                l_ObjView.Dock = DockStyle.Fill;
                pnlViewHost.Controls.Clear();
                pnlViewHost.Controls.Add(l_ObjView);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysfrmMainView", "Navigator_OnUpdateUI", ex);
            }
        }

        private void Navigator_OnUpdateUserName(string p_UserName)
        {
            m_strUserName = p_UserName;
            toolStripLblUserName.Text = p_UserName;
        }

        /// <summary>
        /// Hands the account's folders, read after the login, to the backup options view
        /// </summary>
        private void Navigator_OnFolderListFound(Hashtable p_HTFolderList)
        {
            try
            {
                View.SysFrmBackupOption l_ObjBackupOption = (View.SysFrmBackupOption)m_ObjNavigator.LookUpInHashTable(ViewNames.SysFrmBackupOption);
                if (l_ObjBackupOption != null)
                {
                    l_ObjBackupOption.LoadFolderList(p_HTFolderList);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysfrmMainView", "Navigator_OnFolderListFound", ex);
            }
        }

        #endregion

        #region Form And Tool Bar Events

        private void SysfrmMainView_Load(object sender, EventArgs e)
        {
            m_ObjNavigator.NavigateToView(ViewNames.SysFrmLoginInfo, m_ObjManager);
        }

        private void SysfrmMainView_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_ObjNavigator.CheckIsExporting())
            {
                m_ObjPresenter.SaveRecentHisoryDetails();
            }
        }

        private void toolStripBtnHome_Click(object sender, EventArgs e)
        {
            m_ObjNavigator.NavigateToView(m_strUserName.Length == 0 ? ViewNames.SysFrmLoginInfo : ViewNames.SysFrmBackupHistory, m_ObjManager);
        }

        private void toolStripBtnBackup_Click(object sender, EventArgs e)
        {
            m_ObjNavigator.NavigateToView(m_strUserName.Length == 0 ? ViewNames.SysFrmLoginInfo : ViewNames.SysFrmBackupOption, m_ObjManager);
        }

        private void toolStripBtnPref_Click(object sender, EventArgs e)
        {
            m_ObjPresenter.LoadThrottlingView();
        }

        private void toolStripBtnAboutUs_Click(object sender, EventArgs e)
        {
            m_ObjPresenter.LoadAboutUsView();
        }

        private void toolStripBtnHelp_Click(object sender, EventArgs e)
        {
            OpenWebsite(AppSettings.HelpWebsite);
        }

        private void toolStripBtnSupport_Click(object sender, EventArgs e)
        {
            OpenWebsite(AppSettings.SupportWebsite);
        }

        private void toolStripBuy_Click(object sender, EventArgs e)
        {
            OpenWebsite(AppSettings.BuyWebsite);
        }

        private void toolStripBtnBuy_Click(object sender, EventArgs e)
        {
            try
            {
                new LicenseModule.MainClass();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysfrmMainView", "toolStripBtnBuy_Click", ex);
            }
        }

        /// <summary>
        /// Stores an unfinished backup in the history and returns to the login view
        /// </summary>
        private void toolStripBtnLogout_Click(object sender, EventArgs e)
        {
            if (m_ObjNavigator.CheckIsExporting())
            {
                m_ObjPresenter.SaveRecentHisoryDetails();
            }
            Constants.IsExporting = false;
            Constants.IsComplete = false;
            m_ObjNavigator.ResetAllUserControls();
            m_ObjManager.ResetUserQueue();
            Navigator_OnUpdateUserName(string.Empty);
            m_ObjNavigator.NavigateToView(ViewNames.SysFrmLoginInfo, m_ObjManager);
        }

        private void OpenWebsite(string p_strUrl)
        {
            try
            {
                Process.Start(p_strUrl);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysfrmMainView", "OpenWebsite", ex);
            }
        }

        #endregion
    }
}
