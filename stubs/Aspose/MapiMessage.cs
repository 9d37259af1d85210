// Stands in for Aspose.Email.Mapi (MapiMessage, MapiProperty, ...; served but paid, not to be used):
// an Outlook message gathered from a MailMessage and the calls below, written as MSG by MsgKit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MimeKit;
using MimeKit.Text;
using MsgKit;
using MsgKit.Enums;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText,
        Html,
        Rtf
    }

    public enum OutlookMessageFormat
    {
        Unicode
    }

    [Flags]
    public enum MapiMessageFlags
    {
        MSGFLAG_UNSENT = 0x8
    }

    public class MapiConversionOptions
    {
        public bool UseBodyCompression { get; set; }
        // MsgKit writes Unicode MSG only.
        public OutlookMessageFormat Format { get; set; }

        public static MapiConversionOptions UnicodeFormat
        {
            get { return new MapiConversionOptions(); }
        }
    }

    // The property tags the callers name, as MsgKit's.
    public static class MapiPropertyTag
    {
        public static readonly PropertyTags.PropertyTag PR_HTML = PropertyTags.PR_HTML;
        public static readonly PropertyTags.PropertyTag PR_TRANSPORT_MESSAGE_HEADERS = PropertyTags.PR_TRANSPORT_MESSAGE_HEADERS_W;
        public static readonly PropertyTags.PropertyTag PR_SENSITIVITY = PropertyTags.PR_SENSITIVITY;
        public static readonly PropertyTags.PropertyTag PR_CREATION_TIME = PropertyTags.PR_CREATION_TIME;
        public static readonly PropertyTags.PropertyTag PR_LAST_MODIFICATION_TIME = PropertyTags.PR_LAST_MODIFICATION_TIME;
    }

    public class MapiProperty
    {
        internal readonly PropertyTags.PropertyTag m_objTag;
        internal readonly object m_objValue;

        // The raw bytes are read by the tag's type: Unicode text, a 32-bit integer or a FILETIME.
        public MapiProperty(PropertyTags.PropertyTag p_objTag, byte[] p_arrData)
        {
            m_objTag = p_objTag;
            switch (p_objTag.Type)
            {
                case PropertyType.PT_UNICODE:
                    m_objValue = Encoding.Unicode.GetString(p_arrData);
                    break;
                case PropertyType.PT_LONG:
                    m_objValue = BitConverter.ToInt32(p_arrData, 0);
                    break;
                case PropertyType.PT_SYSTIME:
                    m_objValue = DateTime.FromFileTimeUtc(BitConverter.ToInt64(p_arrData, 0));
                    break;
                default:
                    m_objValue = p_arrData;
                    break;
            }
        }
    }

    public class MapiPropertyCollection
    {
        private readonly MapiMessage m_objMessage;

        internal MapiPropertyCollection(MapiMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
        }

        public void Remove(PropertyTags.PropertyTag p_objTag)
        {
            if (p_objTag.Id == PropertyTags.PR_HTML.Id)
                m_objMessage.m_strBodyHtml = null;
            m_objMessage.m_lstProperties.RemoveAll(p => p.m_objTag.Id == p_objTag.Id);
        }
    }

    public class MapiMessage : IDisposable
    {
        #region Members
        private MailMessage m_objMail = new MailMessage();
        private bool m_bCompressRtf;
        private string m_strBodyText;
        internal string m_strBodyHtml;
        private string m_strBodyRtf;
        private string m_strRepresentingAddress;
        private string m_strRepresentingName;
        private DateTime? m_dtSubmit;
        private DateTime? m_dtDelivery;
        internal readonly List<MapiProperty> m_lstProperties = new List<MapiProperty>();
        #endregion

        public MapiMessage()
        {
            Properties = new MapiPropertyCollection(this);
            Flags = MapiMessageFlags.MSGFLAG_UNSENT;
        }

        #region Properties
        public MapiPropertyCollection Properties { get; private set; }
        public MapiMessageFlags Flags { get; private set; }
        public string[] Categories { private get; set; }

        public string SentRepresentingEmailAddress
        {
            set { m_strRepresentingAddress = value; }
        }

        public string SentRepresentingName
        {
            set { m_strRepresentingName = value; }
        }

        public DateTime ClientSubmitTime
        {
            set { m_dtSubmit = value; }
        }

        public DateTime DeliveryTime
        {
            set { m_dtDelivery = value; }
        }

        // An RTF body is given as HTML through its text.
        public string BodyHtml
        {
            get
            {
                if (m_strBodyHtml != null || m_strBodyRtf == null)
                    return m_strBodyHtml;
                using (RichTextBox l_objRtf = new RichTextBox())
                {
                    l_objRtf.Rtf = m_strBodyRtf;
                    return new TextToHtml().Convert(l_objRtf.Text);
                }
            }
        }
        #endregion

        #region Methods
        public static MapiMessage FromMailMessage(MailMessage p_objMail, MapiConversionOptions p_objOptions)
        {
            MapiMessage l_objMapi = new MapiMessage();
            l_objMapi.m_objMail = p_objMail;
            l_objMapi.m_bCompressRtf = p_objOptions.UseBodyCompression;
            l_objMapi.m_strBodyText = p_objMail.m_objMime.TextBody;
            l_objMapi.m_strBodyHtml = p_objMail.m_objMime.HtmlBody;
            if (p_objMail.Date != DateTime.MinValue)
                l_objMapi.m_dtSubmit = p_objMail.Date;
            return l_objMapi;
        }

        public void SetBodyContent(string p_strBody, BodyContentType p_enumType)
        {
            switch (p_enumType)
            {
                case BodyContentType.PlainText:
                    m_strBodyText = p_strBody;
                    break;
                case BodyContentType.Html:
                    m_strBodyHtml = p_strBody;
                    break;
                case BodyContentType.Rtf:
                    m_strBodyRtf = p_strBody;
                    break;
            }
        }

        public void SetProperty(MapiProperty p_objProperty)
        {
            Properties.Remove(p_objProperty.m_objTag);
            m_lstProperties.Add(p_objProperty);
        }

        public void SetMessageFlags(MapiMessageFlags p_enumFlags)
        {
            Flags = p_enumFlags;
        }

        // Writes the message as a Unicode MSG file through MsgKit.
        public void Save(string p_strPath)
        {
            MimeMessage l_objMime = m_objMail.m_objMime;
            MailboxAddress l_objFrom = l_objMime.From.Mailboxes.FirstOrDefault() ?? new MailboxAddress(string.Empty, string.Empty);
            Representing l_objRepresenting = m_strRepresentingAddress == null && m_strRepresentingName == null ? null
                : new Representing(m_strRepresentingAddress ?? string.Empty, m_strRepresentingName ?? string.Empty);
            using (MsgKit.Email l_objMsg = new MsgKit.Email(new Sender(l_objFrom.Address, l_objFrom.Name), l_objRepresenting,
                l_objMime.Subject ?? string.Empty, Flags.HasFlag(MapiMessageFlags.MSGFLAG_UNSENT)))
            {
                foreach (MailboxAddress l_objTo in l_objMime.To.Mailboxes)
                    l_objMsg.Recipients.AddTo(l_objTo.Address, l_objTo.Name);
                foreach (MailboxAddress l_objCc in l_objMime.Cc.Mailboxes)
                    l_objMsg.Recipients.AddCc(l_objCc.Address, l_objCc.Name);
                foreach (MailboxAddress l_objBcc in l_objMime.Bcc.Mailboxes)
                    l_objMsg.Recipients.AddBcc(l_objBcc.Address, l_objBcc.Name);
                l_objMsg.BodyText = m_strBodyText;
                l_objMsg.BodyHtml = m_strBodyHtml;
                l_objMsg.BodyRtf = m_strBodyRtf;
                l_objMsg.BodyRtfCompressed = m_bCompressRtf;
                // MailPriority Low/Normal/High are MAPI's importance values 0/1/2.
                l_objMsg.Importance = (MsgKit.Enums.MessageImportance)(int)m_objMail.Priority;
                l_objMsg.InternetMessageId = l_objMime.MessageId;
                l_objMsg.SentOn = m_dtSubmit;
                l_objMsg.ReceivedOn = m_dtDelivery;
                foreach (Attachment l_objAttachment in m_objMail.Attachments)
                {
                    System.IO.MemoryStream l_objData = new System.IO.MemoryStream();
                    l_objAttachment.m_objPart.Content.DecodeTo(l_objData);
                    l_objData.Position = 0;
                    l_objMsg.Attachments.Add(l_objData, l_objAttachment.m_objPart.FileName ?? "Untitled", -1,
                        !l_objAttachment.m_objPart.IsAttachment, l_objAttachment.m_objPart.ContentId);
                }
                if (Categories != null)
                    l_objMsg.AddProperty(NamedPropertyTags.PidNameKeywords, Categories);
                foreach (MapiProperty l_objProperty in m_lstProperties)
                {
                    if (l_objProperty.m_objTag.Id == PropertyTags.PR_TRANSPORT_MESSAGE_HEADERS_W.Id)
                        l_objMsg.TransportMessageHeadersText = (string)l_objProperty.m_objValue;
                    else
                        l_objMsg.AddProperty(l_objProperty.m_objTag, l_objProperty.m_objValue, PropertyFlags.PROPATTR_READABLE | PropertyFlags.PROPATTR_WRITABLE);
                }
                l_objMsg.Save(p_strPath);
            }
        }

        public void Dispose()
        {
            m_lstProperties.Clear();
        }
        #endregion
    }
}
