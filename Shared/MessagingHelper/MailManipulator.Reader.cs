using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using MimeKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Raised for an attachment found in a mail
    /// </summary>
    public delegate void AttachmentFound1(object p_obj);

    /// <summary>
    /// The members the cloud reader calls: the mail read from an eml into a Mail
    /// </summary>
    public partial class MailManipulator
    {
        #region Members
        public Mail m_objMail = new Mail();
        public event AttachmentFound1 eGetAttachment;
        #endregion

        #region Methods
        /// <summary>
        /// Fills m_objMail from the eml file
        /// </summary>
        public void MailHeaderPropertiesMapping(string p_strEmlFilePath, string p_strFolderPath, string p_strDestPath, AttachFilterOptions p_objFilter)
        {
            try
            {
                MailHeaderPropertiesMapping(File.ReadAllBytes(p_strEmlFilePath), p_strFolderPath, p_strDestPath, p_objFilter);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "MailHeaderPropertiesMapping", ex);
            }
        }

        /// <summary>
        /// Fills m_objMail from the mail's MIME text
        /// </summary>
        public void MailHeaderPropertiesMapping(byte[] p_arrMime, string p_strFolderPath, string p_strDestPath, AttachFilterOptions p_objFilter)
        {
            MimeMessage l_objMessage = null;
            try
            {
                using (MemoryStream l_objStream = new MemoryStream(p_arrMime))
                    l_objMessage = MimeMessage.Load(l_objStream);
                m_objMail.Subject = l_objMessage.Subject;
                m_objMail.SenderName = l_objMessage.From.Mailboxes.Select(r => r.Name).FirstOrDefault();
                m_objMail.SenderEmailAddress = l_objMessage.From.Mailboxes.Select(r => r.Address).FirstOrDefault();
                m_objMail.To = l_objMessage.To.ToString();
                m_objMail.CC = l_objMessage.Cc.ToString();
                m_objMail.BCC = l_objMessage.Bcc.ToString();
                m_objMail.SentOn = m_objMail.ReceivedTime = l_objMessage.Date.LocalDateTime;
                m_objMail.InternetMessageID = l_objMessage.MessageId;
                m_objMail.Body = l_objMessage.TextBody;
                m_objMail.HTMLBody = l_objMessage.HtmlBody;
                m_objMail.TransportMessageHeader = string.Join("\r\n", l_objMessage.Headers.Select(r => r.ToString()));
                m_objMail.AttachmentCount = l_objMessage.Attachments.Count();
                m_objMail.Size = p_arrMime.Length;
                m_objMail.m_strFolderPath = p_strFolderPath;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "MailHeaderPropertiesMapping", ex);
            }
        }

        /// <summary>
        /// MD5 of the mail's eml
        /// </summary>
        public string GetMD5Value(Mail p_objMail)
        {
            try
            {
                using (MD5 l_objMD5 = MD5.Create())
                    return BitConverter.ToString(l_objMD5.ComputeHash(File.ReadAllBytes(p_objMail.m_strEMLFilePath))).Replace("-", "");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "GetMD5Value", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// The attachment of the mail the AttachmentID names (it names no more than its mail: the first one),
        /// saved under the destination path
        /// </summary>
        public Attachment GetAttachment(string p_strEmlFilePath, AttachmentID p_objAttachmentID, string p_strFolderPath, string p_strDestPath)
        {
            Attachment l_objAttachment = null;
            try
            {
                MimePart l_objPart = MimeMessage.Load(p_strEmlFilePath).Attachments.OfType<MimePart>().FirstOrDefault();
                if (l_objPart == null)
                    return null;
                l_objAttachment = new Attachment();
                l_objAttachment.FileName = l_objAttachment.DisplayName = removeInvalidChar(l_objPart.FileName);
                l_objAttachment.Extension = Path.GetExtension(l_objPart.FileName);
                l_objAttachment.Attachment_Path = Path.Combine(p_strDestPath, Guid.NewGuid().ToString() + l_objAttachment.Extension);
                using (FileStream l_objStream = File.Create(l_objAttachment.Attachment_Path))
                    l_objPart.Content.DecodeTo(l_objStream);
                l_objAttachment.FileSize = new FileInfo(l_objAttachment.Attachment_Path).Length;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "GetAttachment", ex);
                l_objAttachment = null;
            }
            return l_objAttachment;
        }
        #endregion
    }
}
