#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;
using TORTEZA.SysMessagingItems;

#endregion

namespace MailBackup.View
{
    public partial class SysFrmBackupOption : UserControl
    {
        #region Members

        private ViewDTO m_ObjViewDTO;
        private SysFrmBackupOptionPresenter m_ObjPresenter;

        #endregion

        #region Delegates

        internal delegate void UpdatePerc(float p_PercVal);
        internal event UpdatePerc OnUpdatePerc;

        #endregion

        #region Properties

        internal string LblSlectCategoryText { set { lblSlectCategory.Text = value; } }
        internal string BtnMailsText { set { btnMails.Text = value; } }
        internal string BtnCalendarsText { set { btnCalendars.Text = value; } }
        internal string BtnContactsText { set { btnContacts.Text = value; } }
        internal string BtnDocumentText { set { btnDocument.Text = value; } }
        internal string LblNoteSelectCategoryText { set { lblNoteSelectCategory.Text = value; } }
        internal string LblSelectFormatText { set { lblSelectFormat.Text = value; } }
        internal string BtnEMLText { set { btnEML.Text = value; } }
        internal string BtnMSGText { set { btnMSG.Text = value; } }
        internal string BtnPstText { set { btnPst.Text = value; } }
        internal string BtnMboxText { set { btnMbox.Text = value; } }
        internal string LblSelectDestinationText { set { lblSelectDestination.Text = value; } }
        internal string BtnBrowseText { set { btnBrowse.Text = value; } }
        internal string BtnDeleteAfterDownloadText { set { btnDeleteAfterDownload.Text = value; } }
        internal string LblSelectFoldersText { set { lblSelectFolders.Text = value; } }
        internal string BtnDateFiltersText { set { grpDateFilters.Text = value; } }
        internal string BtnApplyFilterText { set { btnApplyFilter.Text = value; } }
        internal string BtnTimeIntervalText { set { btnTimeInterval.Text = value; } }
        internal string LblFromText { set { lblFrom.Text = value; } }
        internal string LblToText { set { lblTo.Text = value; } }
        internal string TabItemOptionsText { set { tabItemOptions.Text = value; } }
        internal string TabItemFilterText { set { tabItemFilter.Text = value; } }
        internal string BtnStartText { set { btnStart.Text = value; } }

        #endregion

        #region Constructor

        internal SysFrmBackupOption(Navigator p_ObjNavigator, ViewDTO p_ObjViewDTO, Manager p_ObjManager)
        {
            InitializeComponent();
            m_ObjViewDTO = p_ObjViewDTO;
            m_ObjPresenter = new SysFrmBackupOptionPresenter(this, p_ObjNavigator, p_ObjViewDTO, p_ObjManager);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the folder tree with the account's folders, each under its parent
        /// </summary>
        internal void LoadFolderList(Hashtable p_HTFolderList)
        {
            Dictionary<string, TreeNode> l_DictNodes = new Dictionary<string, TreeNode>();
            TreeNode l_ParentNode;
            try
            {
                tvFolders.Nodes.Clear();
                foreach (Folder l_ObjFolder in p_HTFolderList.Values)
                {
                    l_DictNodes[l_ObjFolder.m_objFolderID.m_strFolderID] = new TreeNode(l_ObjFolder.m_strFolderName) { Tag = l_ObjFolder };
                }
                foreach (TreeNode l_Node in l_DictNodes.Values)
                {
                    if (l_DictNodes.TryGetValue(((Folder)l_Node.Tag).m_parentFolderID ?? string.Empty, out l_ParentNode))
                        l_ParentNode.Nodes.Add(l_Node);
                    else
                        tvFolders.Nodes.Add(l_Node);
                }
                tvFolders.Sort();
                tvFolders.ExpandAll();
                m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders = new List<Folder>();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOption", "LoadFolderList", ex);
            }
        }

        private void AddCheckedFolders(TreeNodeCollection p_Nodes, List<Folder> p_LstFolders)
        {
            foreach (TreeNode l_Node in p_Nodes)
            {
                if (l_Node.Checked)
                    p_LstFolders.Add((Folder)l_Node.Tag);
                AddCheckedFolders(l_Node.Nodes, p_LstFolders);
            }
        }

        private void SysFrmBackupOption_Load(object sender, EventArgs e)
        {
            bool l_bIsGoogle = Constants.ProductName == Product.GmailBackup || Constants.ProductName == Product.SingleUserGoogleApps;
            btnCalendars.Visible = btnContacts.Visible = btnDocument.Visible = l_bIsGoogle;
            m_ObjPresenter.InitilizeStringResources();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog l_ObjDialog = new FolderBrowserDialog())
            {
                if (l_ObjDialog.ShowDialog() == DialogResult.OK)
                    txtDestination.Text = l_ObjDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Puts the choices in the DTO and the current record, checks them and starts the backup
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            string l_strMessage;
            bool l_bIsOptionError = false;
            try
            {
                lblMessage.Text = string.Empty;
                ViewDTO.SysFrmBackupOptionDTO l_ObjOptionDTO = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO;
                l_ObjOptionDTO.m_bisEmailSelect = btnMails.Checked;
                l_ObjOptionDTO.m_bisCalendarSelect = btnCalendars.Checked;
                l_ObjOptionDTO.m_bisContactSelect = btnContacts.Checked;
                l_ObjOptionDTO.m_bisDocSelect = btnDocument.Checked;
                l_ObjOptionDTO.m_bisRBEML = btnEML.Checked;
                l_ObjOptionDTO.m_bisRBMSG = btnMSG.Checked;
                l_ObjOptionDTO.m_bisRBPST = btnPst.Checked;
                l_ObjOptionDTO.m_bisRBMBOX = btnMbox.Checked;
                l_ObjOptionDTO.m_bIsDeleteAfterDownload = btnDeleteAfterDownload.Checked;
                l_ObjOptionDTO.m_bIsApplyFilter = btnApplyFilter.Checked;
                l_ObjOptionDTO.m_bIsTimeIntervals = btnTimeInterval.Checked;
                l_ObjOptionDTO.m_DtFromDate = dtpFrom.Value;
                l_ObjOptionDTO.m_DtToDate = dtpTo.Value;
                l_ObjOptionDTO.m_strDestPath = txtDestination.Text.Trim();
                if (l_ObjOptionDTO.m_LstSelectedFolders != null)
                {
                    l_ObjOptionDTO.m_LstSelectedFolders = new List<Folder>();
                    AddCheckedFolders(tvFolders.Nodes, l_ObjOptionDTO.m_LstSelectedFolders);
                }

                if (!m_ObjPresenter.ValidateAllFields(out l_strMessage, ref l_bIsOptionError))
                {
                    tabBackup.SelectedTab = l_bIsOptionError ? tabItemOptions : tabItemFilter;
                    lblMessage.Text = l_strMessage;
                    return;
                }

                History l_ObjRecord = m_ObjViewDTO.m_ObjCurrentRecord;
                l_ObjRecord.UserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                l_ObjRecord.DestinationPath = l_ObjOptionDTO.m_strDestPath;
                l_ObjRecord.ExportType = (int)(btnMSG.Checked ? ExportType.MSG : btnPst.Checked ? ExportType.PST : btnMbox.Checked ? ExportType.MBOX : ExportType.EML);
                l_ObjRecord.IsEmailSelect = l_ObjOptionDTO.m_bisEmailSelect;
                l_ObjRecord.IsCalendarSelect = l_ObjOptionDTO.m_bisCalendarSelect;
                l_ObjRecord.IsContactSelect = l_ObjOptionDTO.m_bisContactSelect;
                l_ObjRecord.IsDocumentSelect = l_ObjOptionDTO.m_bisDocSelect;
                l_ObjRecord.IsDeleteAfterDownload = l_ObjOptionDTO.m_bIsDeleteAfterDownload;

                float l_fIncrementVal = m_ObjPresenter.CalculatePercentage();
                if (OnUpdatePerc != null)
                {
                    OnUpdatePerc(l_fIncrementVal);
                }
                m_ObjPresenter.LoadBackupProgressView();
                m_ObjPresenter.InsertFolderIdInDataBase();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmBackupOption", "btnStart_Click", ex);
            }
        }

        #endregion
    }
}
