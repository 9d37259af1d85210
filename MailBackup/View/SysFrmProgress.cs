#region

using System;
using System.Windows.Forms;
using MailBackup.Common;

#endregion

namespace MailBackup.View
{
    /// <summary>
    /// A history row's progress with the button that resumes its backup
    /// </summary>
    public partial class SysFrmProgress : UserControl
    {
        private int m_iRowIndex;

        internal delegate void BtnResumeClick(int p_RowIndex);
        internal event BtnResumeClick OnResumeClick;

        internal SysFrmProgress(int p_iPercentage, int p_iRowIndex)
        {
            InitializeComponent();
            m_iRowIndex = p_iRowIndex;
            pbProgress.Value = p_iPercentage;
            lblPercentage.Text = p_iPercentage + " %";
            btnResume.Text = Common.Common.GetResourceManager().GetString("PROGRESS_RESUME_TEXT", AppSettings.AppLanguage);
        }

        private void btnResume_Click(object sender, EventArgs e)
        {
            if (OnResumeClick != null)
            {
                OnResumeClick(m_iRowIndex);
            }
        }
    }
}
