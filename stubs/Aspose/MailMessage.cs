// Stands in for Aspose.Email (MailMessage, MailAddress, Attachment, ...; served but paid, not to be used):
// a mail held as a MimeKit MimeMessage, written as MSG through Aspose.Email.Mapi.MapiMessage (MsgKit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
    public enum MailPriority
    {
        Low,
        Normal,
        High
    }

    public class EmlLoadOptions
    {
    }

    // The only format written is Unicode MSG.
    public class SaveOptions
    {
        public static readonly SaveOptions DefaultMsgUnicode = new SaveOptions();
    }

    public class MailMessage : IDisposable
    {
        internal MimeMessage m_objMime;

        public MailMessage() : this(new MimeMessage())
        {
        }

        private MailMessage(MimeMessage p_objMime)
        {
            m_objMime = p_objMime;
            Headers = new HeaderCollection(p_objMime.Headers);
            To = new MailAddressCollection(p_objMime.To);
            CC = new MailAddressCollection(p_objMime.Cc);
            Bcc = new MailAddressCollection(p_objMime.Bcc);
            Attachments = new List<Attachment>(p_objMime.Attachments.OfType<MimePart>().Select(p => new Attachment(p)));
        }

        public HeaderCollection Headers { get; private set; }
        public MailAddressCollection To { get; private set; }
        public MailAddressCollection CC { get; private set; }
        public MailAddressCollection Bcc { get; private set; }
        public List<Attachment> Attachments { get; private set; }
        public DateTime Date { get; set; }
        public MailPriority Priority { get; set; } = MailPriority.Normal;
        // MSG bodies are written as Unicode, so the chosen encoding changes nothing there.
        public Encoding BodyEncoding { get; set; }

        public string MessageId
        {
            get { return m_objMime.MessageId; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    m_objMime.Headers.Remove(HeaderId.MessageId);
                else
                    m_objMime.MessageId = value;
            }
        }

        public string Subject
        {
            get { return m_objMime.Subject; }
            set { m_objMime.Subject = value; }
        }

        public MailAddress From
        {
            set
            {
                m_objMime.From.Clear();
                m_objMime.From.Add(value.m_objAddress);
            }
        }

        public static MailMessage Load(string p_strPath, EmlLoadOptions p_objOptions)
        {
            MailMessage l_objMail = new MailMessage(MimeMessage.Load(p_strPath));
            l_objMail.Date = l_objMail.m_objMime.Date.LocalDateTime;
            return l_objMail;
        }

        public void Save(string p_strPath, SaveOptions p_objOptions)
        {
            using (Mapi.MapiMessage l_objMapi = Mapi.MapiMessage.FromMailMessage(this, Mapi.MapiConversionOptions.UnicodeFormat))
                l_objMapi.Save(p_strPath);
        }

        public void Dispose()
        {
            m_objMime.Dispose();
        }
    }

    public class HeaderCollection
    {
        private readonly HeaderList m_objHeaders;

        internal HeaderCollection(HeaderList p_objHeaders)
        {
            m_objHeaders = p_objHeaders;
        }

        public void Add(string p_strName, string p_strValue)
        {
            m_objHeaders.Add(p_strName, p_strValue);
        }

        public override string ToString()
        {
            return string.Concat(m_objHeaders.Select(h => h.ToString() + "\r\n"));
        }
    }

    public class MailAddress
    {
        internal readonly MailboxAddress m_objAddress;

        public MailAddress(string p_strAddress) : this(p_strAddress, string.Empty)
        {
        }

        public MailAddress(string p_strAddress, string p_strDisplayName)
        {
            m_objAddress = new MailboxAddress(p_strDisplayName, p_strAddress);
        }

        // Without the address check, text that is no address (an X.500 name, ...) is kept as the display name.
        public MailAddress(string p_strAddress, bool p_bIgnoreSmtpCheck) : this(p_strAddress, string.Empty, p_bIgnoreSmtpCheck)
        {
        }

        public MailAddress(string p_strAddress, string p_strDisplayName, bool p_bIgnoreSmtpCheck)
        {
            MailboxAddress l_objParsed;
            if (MailboxAddress.TryParse(p_strAddress, out l_objParsed))
                m_objAddress = new MailboxAddress(p_strDisplayName, l_objParsed.Address);
            else
                m_objAddress = new MailboxAddress(string.IsNullOrEmpty(p_strDisplayName) ? p_strAddress : p_strDisplayName, string.Empty);
        }
    }

    public class MailAddressCollection
    {
        private readonly InternetAddressList m_lstAddresses;

        internal MailAddressCollection(InternetAddressList p_lstAddresses)
        {
            m_lstAddresses = p_lstAddresses;
        }

        public void Add(string p_strAddresses)
        {
            m_lstAddresses.AddRange(InternetAddressList.Parse(p_strAddresses));
        }

        public void Add(MailAddress p_objAddress)
        {
            m_lstAddresses.Add(p_objAddress.m_objAddress);
        }
    }

    public class Attachment : IDisposable
    {
        internal readonly MimePart m_objPart;

        public Attachment(string p_strPath)
        {
            m_objPart = new MimePart(MimeTypes.GetMimeType(p_strPath))
            {
                Content = new MimeContent(new MemoryStream(File.ReadAllBytes(p_strPath))),
                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                FileName = Path.GetFileName(p_strPath)
            };
            ContentDisposition = new ContentDisposition(m_objPart.ContentDisposition);
        }

        internal Attachment(MimePart p_objPart)
        {
            m_objPart = p_objPart;
        }

        public string Name
        {
            set { m_objPart.FileName = value; }
        }

        public string ContentId
        {
            set { m_objPart.ContentId = value; }
        }

        public ContentDisposition ContentDisposition { get; private set; }

        public void Dispose()
        {
            m_objPart.Content.Stream.Dispose();
        }
    }

    public class ContentDisposition
    {
        private readonly MimeKit.ContentDisposition m_objDisposition;

        internal ContentDisposition(MimeKit.ContentDisposition p_objDisposition)
        {
            m_objDisposition = p_objDisposition;
        }

        public string FileName
        {
            get { return m_objDisposition.FileName; }
            set { m_objDisposition.FileName = value; }
        }

        public bool Inline
        {
            set { m_objDisposition.Disposition = value ? MimeKit.ContentDisposition.Inline : MimeKit.ContentDisposition.Attachment; }
        }

        // An unset (minimum) date is left out.
        public DateTime CreationDate
        {
            set
            {
                if (value != DateTime.MinValue)
                    m_objDisposition.CreationDate = value;
            }
        }

        public long Size
        {
            set { m_objDisposition.Size = value; }
        }
    }
}
