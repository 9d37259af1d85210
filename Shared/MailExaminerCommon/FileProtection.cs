using System;
using System.IO;
using Logger;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Reads the XML files shipped with the program (plain XML: nothing encrypts them)
    /// </summary>
    public class FileProtection
    {
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("FileProtection");

        /// <summary>
        /// Returns the XML text of the file, or null when it can't be read
        /// </summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            try
            {
                return File.ReadAllText(p_strFilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("FileProtection", "DecryptXMLFile", ex);
            }
            return null;
        }
    }
}
