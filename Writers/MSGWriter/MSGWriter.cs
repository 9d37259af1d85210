using System;
using System.IO;
using Aspose.Email;
using Logger;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace MSGWriter
{
    /// <summary>
    /// Factory of the MSG writer, found by WritingManager through reflection
    /// </summary>
    public class MSGWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            return new MSGWriter();
        }
    }

    /// <summary>
    /// Writes each mail as a .msg file in its folder
    /// </summary>
    public class MSGWriter : IWriter
    {
        #region Private Members
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("MSGWriter");

        /// <summary>
        /// Longest file path written (as WritingManager's for EML)
        /// </summary>
        private const int MAX_PATH_LENGTH = 242;
        #endregion

        #region IWriter Members
        public bool DiskFullContinue { get; set; }

        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Folders are made by WritingManager: nothing to add
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            return true;
        }

        /// <summary>
        /// Converts the mail's EML to <DestinationFolderPath>\<subject>.msg; a path too long goes to <ShortFolderPath>\CDTPL
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            ExportFileInfo l_objFileInfo = null;
            try
            {
                Mail l_objMail = (Mail)p_objParams.objGenericMsgItem;
                string l_strFolderPath = p_objParams.DestinationFolderPath.TrimEnd('\\');
                string l_strFileName = p_objParams.DestinationFileNameWithoutExtension.Replace('\\', '_').Replace(':', '_');
                foreach (char l_chInvalid in Path.GetInvalidFileNameChars())
                    l_strFileName = l_strFileName.Replace(l_chInvalid, '_');
                string l_strMsgPath = l_strFolderPath + "\\" + l_strFileName + ".msg";
                if (l_strMsgPath.Length > MAX_PATH_LENGTH)
                {
                    l_objFileInfo = new ExportFileInfo();
                    l_objFileInfo.OriginalFileName = l_strMsgPath;
                    l_strFolderPath = p_objParams.ShortFolderPath.TrimEnd('\\') + "\\CDTPL";
                    Directory.CreateDirectory(l_strFolderPath);
                    l_strFileName = l_strFileName.Substring(0, Math.Max(1, Math.Min(l_strFileName.Length, MAX_PATH_LENGTH - l_strFolderPath.Length - 5)));
                    l_strMsgPath = l_strFolderPath + "\\" + l_strFileName + ".msg";
                }
                for (int i = 1; File.Exists(l_strMsgPath); i++)
                    l_strMsgPath = l_strFolderPath + "\\" + l_strFileName + "(" + i + ").msg";
                using (MailMessage l_objMailMessage = MailMessage.Load(l_objMail.m_strEMLFilePath, new EmlLoadOptions()))
                    l_objMailMessage.Save(l_strMsgPath, SaveOptions.DefaultMsgUnicode);
                if (l_objFileInfo != null && onExportFileNameChanged != null)
                {
                    l_objFileInfo.ChangedFileName = l_strMsgPath;
                    onExportFileNameChanged(l_objFileInfo);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MSGWriter", "AddItem", ex);
            }
            return false;
        }

        /// <summary>
        /// Each mail is written and closed in AddItem: nothing is left open
        /// </summary>
        public void Release()
        {
        }
        #endregion
    }
}
