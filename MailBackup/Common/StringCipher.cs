namespace MailBackup.Common
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Encrypts and decrypts text with a key kept for the current user (DPAPI, ProtectedData)
    /// </summary>
    internal class StringCipher
    {
        #region Methods

        /// <summary>
        /// Returns Base64 of the text protected for the current user
        /// </summary>
        internal static string Encrypt(string p_strPlainText)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(p_strPlainText), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Returns the plain text of what Encrypt gave, empty if it can't be decrypted
        /// </summary>
        internal static string Decrypt(string p_strCipherText)
        {
            string l_strPlainText = string.Empty;
            try
            {
                l_strPlainText = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(p_strCipherText), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("StringCipher", "Decrypt", ex);
            }
            return l_strPlainText;
        }

        #endregion
    }
}
