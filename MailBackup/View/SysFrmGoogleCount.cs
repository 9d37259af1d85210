using System;

namespace MailBackup.View
{
    /// <summary>
    /// A history row's counts of mails, calendars, contacts and documents (the Google products)
    /// </summary>
    public class SysFrmGoogleCount : SysFrmCount
    {
        internal SysFrmGoogleCount(int p_iEmailCount, int p_iCalendarCount, int p_iContactCount, int p_iDocumentCount)
            : base(p_iEmailCount, p_iCalendarCount, p_iContactCount, p_iDocumentCount)
        {
            lblCount.Text = string.Join(Environment.NewLine,
                CountText("BACKUPFORM_BTN_EMAIL", p_iEmailCount),
                CountText("BACKUPFORM_BTN_CALENDARS", p_iCalendarCount),
                CountText("BACKUPFORM_BTN_CONTACTS", p_iContactCount),
                CountText("BACKUPFORM_BTN_DOCUMENT", p_iDocumentCount));
        }
    }
}
