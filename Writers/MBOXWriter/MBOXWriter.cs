using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Logger;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace MBOXWriter
{
    /// <summary>
    /// Factory of the MBOX writer, found by WritingManager through reflection
    /// </summary>
    public class MBOXWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new MBOXWriter(p_objCreateParam.p_strPath);
        }
    }

    /// <summary>
    /// Appends each mail to one mbox file (mboxrd form)
    /// </summary>
    public class MBOXWriter : IWriter
    {
        #region Private Members
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("MBOXWriter");

        /// <summary>
        /// Latin-1 keeps every byte of the EML as it is
        /// </summary>
        private static Encoding m_objEncoding = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Lines mboxrd quotes with one more '>'
        /// </summary>
        private static Regex m_objFromLine = new Regex("^>*From ", RegexOptions.Multiline);

        /// <summary>
        /// Holds the path of the mbox file
        /// </summary>
        private string m_strMboxFilePath;
        #endregion

        #region Constructor
        public MBOXWriter(string p_strMboxFilePath)
        {
            m_strMboxFilePath = p_strMboxFilePath;
        }
        #endregion

        #region IWriter Members
        public bool DiskFullContinue { get; set; }

        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// One mbox file holds all folders: nothing to add
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            return true;
        }

        /// <summary>
        /// Appends the mail's EML to the mbox file after a "From " line with its sender and date
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            try
            {
                Mail l_objMail = (Mail)p_objParams.objGenericMsgItem;
                string l_strSender = string.IsNullOrEmpty(l_objMail.SenderEmailAddress) ? "MAILER-DAEMON" : l_objMail.SenderEmailAddress.Replace(' ', '_');
                string l_strMessage = File.ReadAllText(l_objMail.m_strEMLFilePath, m_objEncoding).Replace("\r\n", "\n");
                if (!l_strMessage.EndsWith("\n"))
                    l_strMessage += "\n";
                File.AppendAllText(m_strMboxFilePath, "From " + l_strSender + " " + l_objMail.SentOn.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n"
                    + m_objFromLine.Replace(l_strMessage, ">$0") + "\n", m_objEncoding);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MBOXWriter", "AddItem", ex);
            }
            return false;
        }

        /// <summary>
        /// Each mail is appended and closed in AddItem: nothing is left open
        /// </summary>
        public void Release()
        {
        }
        #endregion
    }
}
