#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;

#endregion

namespace MailBackup.View
{
    public partial class SysFrmLoginInfo : UserControl
    {
        #region Members

        private ViewDTO m_ObjViewDTO;
        private SysFrmLoginInfoPresenter m_ObjPresenter;

        /// <summary>
        /// Cultures in the order of the language list
        /// </summary>
        private static readonly string[] m_strArrCultures = { "en-US", "de-de", "ja", "pt-pt", "es-es", "fr" };

        #endregion

        #region Delegates

        internal delegate void FolderList(Hashtable p_HTFolderList);
        internal event FolderList OnFolderListFound;

        #endregion

        #region Properties

        internal string Lbl_LoginHeaderText { set { lblLoginHeader.Text = value; } }
        internal string Lbl_UserNameText { set { lblUserName.Text = value; } }
        internal string Lbl_PasswordText { set { lblPassword.Text = value; } }
        internal string Ckb_RememberCredentialText { set { ckbRememberCredential.Text = value; } }
        internal string BtnLoginText { set { btnLogin.Text = value; } }
        internal string LblSelectLanguage { set { lblSelectLanguage.Text = value; } }
        internal string LblSingleUser { set { lblSingleUser.Text = value; } }

        #endregion

        #region Constructor

        internal SysFrmLoginInfo(Navigator p_ObjNavigator, ViewDTO p_ObjViewDTO, Manager p_ObjManager)
        {
            InitializeComponent();
            m_ObjViewDTO = p_ObjViewDTO;
            m_ObjPresenter = new SysFrmLoginInfoPresenter(p_ObjNavigator, p_ObjManager, this, p_ObjViewDTO);
            m_ObjPresenter.OnFolderList += Presenter_OnFolderList;
        }

        #endregion

        #region Methods

        internal void ShowLoginError(string p_strMessage)
        {
            lblError.Text = p_strMessage;
        }

        private void Presenter_OnFolderList(Hashtable p_HTFolderList)
        {
            if (OnFolderListFound != null)
            {
                OnFolderListFound(p_HTFolderList);
            }
        }

        /// <summary>
        /// Offers the remembered credentials and the saved language
        /// </summary>
        private void SysFrmLoginInfo_Load(object sender, EventArgs e)
        {
            try
            {
                lblLoginHeader.ForeColor = Constants.ThemeColor;
                lblSingleUser.Visible = Constants.ProductName == Product.SingleUserGoogleApps;
                List<string> l_lstCredentials = m_ObjPresenter.GetUserNamePass();
                if (l_lstCredentials != null && l_lstCredentials.Count == 2)
                {
                    txtUserName.Text = StringCipher.Decrypt(l_lstCredentials[0]);
                    txtPassword.Text = StringCipher.Decrypt(l_lstCredentials[1]);
                    ckbRememberCredential.Checked = true;
                }
                cmbLanguage.SelectedItem = m_ObjPresenter.GetComboBoxText();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmLoginInfo", "SysFrmLoginInfo_Load", ex);
            }
        }

        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            AppSettings.AppLanguage = m_strArrCultures[cmbLanguage.SelectedIndex];
            m_ObjPresenter.ChangeResourceFile();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                lblError.Text = string.Empty;
                m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strPassword = txtPassword.Text;
                m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_bRememberCred = ckbRememberCredential.Checked;
                if (m_ObjPresenter.ValidateUser(txtUserName.Text.Trim(), txtPassword.Text, ckbRememberCredential.Checked)
                    && !m_ObjPresenter.CheckRecentHistory(m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName, m_ObjViewDTO))
                {
                    m_ObjPresenter.LoadBackupOptionView();
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmLoginInfo", "btnLogin_Click", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion
    }
}
