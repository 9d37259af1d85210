// Stands in for Chilkat.Email (Chilkat, commercial, not served): one mail, built, loaded from EML or fetched
// over IMAP, held as a MimeKit MimeMessage.
using System;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Utils;

namespace Chilkat
{
    public class Email : IDisposable
    {
        #region Members
        private MimeMessage m_objMessage;
        // Bodies, attachments and related (inline) parts added by the caller, joined into the message on save.
        private BodyBuilder m_objBuilder;
        private string m_strCharset;
        private readonly MailboxAddress m_objFrom = new MailboxAddress(string.Empty, string.Empty);
        #endregion

        #region Constructors
        public Email()
        {
            m_objMessage = new MimeMessage();
            m_objMessage.Headers.Remove(HeaderId.MessageId);
        }

        internal Email(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
        }
        #endregion

        #region Properties
        public DateTime LocalDate
        {
            set { m_objMessage.Date = value; }
        }

        public string Charset
        {
            set { m_strCharset = value; }
        }

        public string Subject
        {
            set { m_objMessage.Subject = value; }
        }

        public string Body
        {
            set { Builder.TextBody = value; }
        }

        public string From
        {
            set
            {
                m_objFrom.Address = value ?? string.Empty;
                m_objMessage.From.Clear();
                m_objMessage.From.Add(m_objFrom);
            }
        }

        public string FromName
        {
            set { m_objFrom.Name = value; }
        }

        private BodyBuilder Builder
        {
            get { return m_objBuilder ?? (m_objBuilder = new BodyBuilder()); }
        }
        #endregion

        #region Methods
        public bool AddHtmlAlternativeBody(string p_strHtml)
        {
            Builder.HtmlBody = p_strHtml;
            return true;
        }

        public bool AddDataAttachment(string p_strFileName, byte[] p_arrData)
        {
            Builder.Attachments.Add(p_strFileName, p_arrData);
            return true;
        }

        // Adds an inline part for the HTML body and returns its new Content-ID.
        public string AddRelatedData(string p_strFileName, byte[] p_arrData)
        {
            MimeEntity l_objPart = Builder.LinkedResources.Add(p_strFileName, p_arrData);
            l_objPart.ContentId = MimeUtils.GenerateMessageId();
            return l_objPart.ContentId;
        }

        public bool AddTo(string p_strName, string p_strAddress)
        {
            return AddAddress(m_objMessage.To, p_strName, p_strAddress);
        }

        public bool AddCC(string p_strName, string p_strAddress)
        {
            return AddAddress(m_objMessage.Cc, p_strName, p_strAddress);
        }

        public bool AddBcc(string p_strName, string p_strAddress)
        {
            return AddAddress(m_objMessage.Bcc, p_strName, p_strAddress);
        }

        public bool AddMultipleTo(string p_strAddresses)
        {
            return AddAddressList(m_objMessage.To, p_strAddresses);
        }

        public bool AddMultipleCC(string p_strAddresses)
        {
            return AddAddressList(m_objMessage.Cc, p_strAddresses);
        }

        public bool AddMultipleBcc(string p_strAddresses)
        {
            return AddAddressList(m_objMessage.Bcc, p_strAddresses);
        }

        // Adds the header field, or replaces it when the mail already has one of that name.
        public void AddHeaderField(string p_strName, string p_strValue)
        {
            m_objMessage.Headers[p_strName] = p_strValue;
        }

        public string GetHeaderField(string p_strName)
        {
            return m_objMessage.Headers[p_strName] ?? string.Empty;
        }

        public string GetMime()
        {
            using (MemoryStream l_objStream = new MemoryStream())
            {
                Build().WriteTo(l_objStream);
                return System.Text.Encoding.UTF8.GetString(l_objStream.ToArray());
            }
        }

        public bool LoadEml(string p_strPath)
        {
            try
            {
                m_objMessage = MimeMessage.Load(p_strPath);
                m_objBuilder = null;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SaveEml(string p_strPath)
        {
            try
            {
                Build().WriteTo(p_strPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            m_objMessage.Dispose();
        }

        // Joins the added parts into the message body, with its text parts in the chosen charset.
        private MimeMessage Build()
        {
            if (m_objBuilder != null)
            {
                m_objMessage.Body = m_objBuilder.ToMessageBody();
                if (!string.IsNullOrEmpty(m_strCharset))
                    foreach (TextPart l_objPart in m_objMessage.BodyParts.OfType<TextPart>().Where(p => !p.IsAttachment))
                        l_objPart.SetText(m_strCharset, l_objPart.Text);
            }
            return m_objMessage;
        }

        private static bool AddAddress(InternetAddressList p_lstAddresses, string p_strName, string p_strAddress)
        {
            try
            {
                p_lstAddresses.Add(new MailboxAddress(p_strName, p_strAddress));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool AddAddressList(InternetAddressList p_lstAddresses, string p_strAddresses)
        {
            InternetAddressList l_lstParsed;
            if (!InternetAddressList.TryParse(p_strAddresses, out l_lstParsed))
                return false;
            p_lstAddresses.AddRange(l_lstParsed);
            return true;
        }
        #endregion
    }
}
