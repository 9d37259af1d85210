namespace MailBackup.Common
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Encrypts and decrypts text with a pass phrase (AES-256, key from PBKDF2 with a random salt)
    /// </summary>
    internal class StringCipher
    {
        #region Members

        private const int m_iSaltSize = 16;
        private const int m_iIterations = 10000;

        #endregion

        #region Methods

        /// <summary>
        /// Returns Base64 of salt, IV and cipher text
        /// </summary>
        internal static string Encrypt(string p_strPlainText, string p_strPassPhrase)
        {
            byte[] l_arrSalt = new byte[m_iSaltSize];
            using (RandomNumberGenerator l_objRandom = RandomNumberGenerator.Create())
            {
                l_objRandom.GetBytes(l_arrSalt);
            }
            using (Aes l_objAes = CreateAes(p_strPassPhrase, l_arrSalt))
            using (ICryptoTransform l_objEncryptor = l_objAes.CreateEncryptor())
            {
                byte[] l_arrPlain = Encoding.UTF8.GetBytes(p_strPlainText);
                byte[] l_arrCipher = l_objEncryptor.TransformFinalBlock(l_arrPlain, 0, l_arrPlain.Length);
                return Convert.ToBase64String(l_arrSalt.Concat(l_objAes.IV).Concat(l_arrCipher).ToArray());
            }
        }

        /// <summary>
        /// Returns the plain text of what Encrypt gave, empty if it can't be decrypted
        /// </summary>
        internal static string Decrypt(string p_strCipherText, string p_strPassPhrase)
        {
            string l_strPlainText = string.Empty;
            try
            {
                byte[] l_arrAll = Convert.FromBase64String(p_strCipherText);
                using (Aes l_objAes = CreateAes(p_strPassPhrase, l_arrAll.Take(m_iSaltSize).ToArray()))
                {
                    l_objAes.IV = l_arrAll.Skip(m_iSaltSize).Take(16).ToArray();
                    using (ICryptoTransform l_objDecryptor = l_objAes.CreateDecryptor())
                    {
                        l_strPlainText = Encoding.UTF8.GetString(l_objDecryptor.TransformFinalBlock(l_arrAll, m_iSaltSize + 16, l_arrAll.Length - m_iSaltSize - 16));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("StringCipher", "Decrypt", ex);
            }
            return l_strPlainText;
        }

        /// <summary>
        /// AES with the key derived from the pass phrase and salt
        /// </summary>
        private static Aes CreateAes(string p_strPassPhrase, byte[] p_arrSalt)
        {
            Aes l_objAes = Aes.Create();
            using (Rfc2898DeriveBytes l_objKey = new Rfc2898DeriveBytes(p_strPassPhrase, p_arrSalt, m_iIterations))
            {
                l_objAes.Key = l_objKey.GetBytes(32);
            }
            return l_objAes;
        }

        #endregion
    }
}
