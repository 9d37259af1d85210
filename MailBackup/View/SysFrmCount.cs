#region

using System.Windows.Forms;
using MailBackup.Common;

#endregion

namespace MailBackup.View
{
    /// <summary>
    /// A history row's count of mails
    /// </summary>
    public partial class SysFrmCount : UserControl
    {
        internal SysFrmCount(int p_iEmailCount, int p_iCalendarCount, int p_iContactCount, int p_iDocumentCount)
        {
            InitializeComponent();
            lblCount.Text = CountText("BACKUPFORM_BTN_EMAIL", p_iEmailCount);
        }

        protected static string CountText(string p_strKey, int p_iCount)
        {
            return Common.Common.GetResourceManager().GetString(p_strKey, AppSettings.AppLanguage) + ": " + p_iCount;
        }
    }
}
