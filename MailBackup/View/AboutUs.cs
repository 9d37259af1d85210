#region

using System;
using System.Diagnostics;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;

#endregion

namespace MailBackup.View
{
    /// <summary>
    /// About us: the product, its links and the copyright
    /// </summary>
    public partial class AboutUs : UserControl
    {
        private AboutUsPresenter m_ObjPresenter;

        #region Properties

        internal string LblAboutUsText { set { lblAboutUs.Text = value; } }
        internal string LblAppNameText { set { lblAppName.Text = value; } }
        internal string LnklblAppNameText { set { lnklblAppName.Text = value; } }
        internal string LblBlogText { set { lblBlog.Text = value; } }
        internal string LnkLblBlogText { set { lnkLblBlog.Text = value; } }
        internal string LblFaqsText { set { lblFaqs.Text = value; } }
        internal string LnkLblFaqsText { set { lnkLblFaqs.Text = value; } }
        internal string LblSupportText { set { lblSupport.Text = value; } }
        internal string LnklblSupportText { set { lnklblSupport.Text = value; } }
        internal string LblTicketText { set { lblTicket.Text = value; } }
        internal string LnkLblCoreDataText { set { lnkLblCoreData.Text = value; } }
        internal string LnkLblPrinovexText { set { lnkLblPrinovex.Text = value; } }
        internal string LblWarningContentText { set { lblWarningContent.Text = value; } }
        internal string LblCopyRightsText { set { lblCopyRights.Text = value; } }

        #endregion

        public AboutUs()
        {
            InitializeComponent();
            m_ObjPresenter = new AboutUsPresenter(this);
        }

        private void AboutUs_Load(object sender, EventArgs e)
        {
            try
            {
                lblAboutUs.ForeColor = Constants.ThemeColor;
                m_ObjPresenter.ReadResources();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("AboutUs", "AboutUs_Load", ex);
            }
        }

        /// <summary>
        /// Opens the link's address (a mail address in a new mail)
        /// </summary>
        private void lnkLbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string l_strLink = ((LinkLabel)sender).Text;
            try
            {
                Process.Start(l_strLink.Contains("@") && !l_strLink.Contains("://") ? "mailto:" + l_strLink : l_strLink);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("AboutUs", "lnkLbl_LinkClicked", ex);
            }
        }
    }
}
