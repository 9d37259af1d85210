namespace MailBackup.Common
{
    using System.Windows.Forms;

    /// <summary>
    /// Shows the program's message boxes
    /// </summary>
    internal class Messages
    {
        #region Enums

        internal enum Choice
        {
            OK = (int)MessageBoxButtons.OK
        }

        internal enum IconType
        {
            ERROR = (int)MessageBoxIcon.Error
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a message with the given buttons and icon
        /// </summary>
        internal static DialogResult ShowAlert(string p_strTitle, string p_strMessage, Choice p_enmChoice, IconType p_enmIconType)
        {
            return MessageBox.Show(p_strMessage, p_strTitle, (MessageBoxButtons)p_enmChoice, (MessageBoxIcon)p_enmIconType);
        }

        #endregion
    }
}
