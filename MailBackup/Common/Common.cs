namespace MailBackup.Common
{
    using PelneFen;

    /// <summary>
    /// Holds the program's resource manager and its localised messages
    /// </summary>
    internal class Common
    {
        #region Members

        internal static ClassResourceManager m_ResourcesManager = null;

        #endregion

        #region Messages

        internal static string MESSAGE_ENTER_CREDENTIALS { get { return GetText("MESSAGE_ENTER_CREDENTIALS"); } }
        internal static string MESSAGE_NO_INTERNET_CONNECTION { get { return GetText("MESSAGE_NO_INTERNET_CONNECTION"); } }
        internal static string MESSAGE_NOT_SUPPORTED_DOMAIN { get { return GetText("MESSAGE_NOT_SUPPORTED_DOMAIN"); } }
        internal static string MESSAGE_UNABLE_TO_CONNECT { get { return GetText("MESSAGE_UNABLE_TO_CONNECT"); } }
        internal static string MESSAGE_INVALID_CREDENTIALS { get { return GetText("MESSAGE_INVALID_CREDENTIALS"); } }
        internal static string NO_HISTORY_AVAILABLE { get { return GetText("NO_HISTORY_AVAILABLE"); } }
        internal static string DOWNLOAD_STARTED { get { return GetText("DOWNLOAD_STARTED"); } }
        internal static string DOWNLOAD_PAUSE { get { return GetText("DOWNLOAD_PAUSE"); } }
        internal static string DOWNLOAD_DISCONNECT { get { return GetText("DOWNLOAD_DISCONNECT"); } }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the manager of the MailBackup.MailBackup string resources
        /// </summary>
        internal static ClassResourceManager GetResourceManager()
        {
            if (m_ResourcesManager == null)
            {
                m_ResourcesManager = new ClassResourceManager("MailBackup.MailBackup", typeof(Common).Assembly);
            }
            return m_ResourcesManager;
        }

        /// <summary>
        /// Returns the text of a resource key in the selected language
        /// </summary>
        private static string GetText(string p_strKey)
        {
            return GetResourceManager().GetString(p_strKey, AppSettings.AppLanguage);
        }

        #endregion
    }
}
