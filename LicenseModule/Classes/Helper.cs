using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LicenseModule.Classes
{
    /// <summary>
    /// Encrypts the customer file (Customer.Json) with AES: a key derived from the machine name, salt and IV stored before
    /// the cipher text, so the file opens only on the machine it was written on
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Returns the decrypted text of the file
        /// </summary>
        public static string DecryptFileContents(string p_strFilePath)
        {
            byte[] l_arrData = File.ReadAllBytes(p_strFilePath);
            using (Aes l_objAes = CreateAes(l_arrData))
            using (ICryptoTransform l_objDecryptor = l_objAes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(l_objDecryptor.TransformFinalBlock(l_arrData, 32, l_arrData.Length - 32));
            }
        }

        /// <summary>
        /// Encrypts the file in place
        /// </summary>
        public static void EncryptFileContents(string p_strFilePath)
        {
            byte[] l_arrPlain = File.ReadAllBytes(p_strFilePath);
            byte[] l_arrHeader = new byte[32];
            using (RandomNumberGenerator l_objRandom = RandomNumberGenerator.Create())
            {
                l_objRandom.GetBytes(l_arrHeader);
            }
            using (Aes l_objAes = CreateAes(l_arrHeader))
            using (ICryptoTransform l_objEncryptor = l_objAes.CreateEncryptor())
            {
                File.WriteAllBytes(p_strFilePath, l_arrHeader.Concat(l_objEncryptor.TransformFinalBlock(l_arrPlain, 0, l_arrPlain.Length)).ToArray());
            }
        }

        /// <summary>
        /// AES from the header of the file: 16 bytes salt, 16 bytes IV
        /// </summary>
        private static Aes CreateAes(byte[] p_arrHeader)
        {
            Aes l_objAes = Aes.Create();
            using (Rfc2898DeriveBytes l_objKey = new Rfc2898DeriveBytes(Environment.MachineName, p_arrHeader.Take(16).ToArray(), 10000))
            {
                l_objAes.Key = l_objKey.GetBytes(32);
            }
            l_objAes.IV = p_arrHeader.Skip(16).Take(16).ToArray();
            return l_objAes;
        }
    }
}
