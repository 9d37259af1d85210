namespace MailBackup.Common
{
    using System;
    using System.Configuration;

    /// <summary>
    /// Reads and saves the program's settings (appSettings of MailBackup.exe.config)
    /// </summary>
    internal class Settings
    {
        #region Members

        private static Configuration m_objConfig = ConfigurationManager.OpenExeConfiguration(typeof(Settings).Assembly.Location);

        #endregion

        #region Methods

        /// <summary>
        /// Returns the value of a setting, empty if it can't be read
        /// </summary>
        internal static string GetSettingValue(string p_strKey)
        {
            string l_strValue = string.Empty;
            try
            {
                l_strValue = m_objConfig.AppSettings.Settings[p_strKey].Value;
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("Settings", "GetSettingValue", ex);
            }
            return l_strValue;
        }

        /// <summary>
        /// Changes a setting and saves it in the settings file
        /// </summary>
        internal static void SetSettingValue(string p_strKey, string p_strValue)
        {
            try
            {
                m_objConfig.AppSettings.Settings[p_strKey].Value = p_strValue;
                m_objConfig.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("Settings", "SetSettingValue", ex);
            }
        }

        #endregion
    }
}
