using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class Mail : MessageItem
    {
        public MailID m_objMailID = null;
        public string m_strEMLFilePath = null;
        public string m_strFolderPath = null;
        public Dictionary<string, ArrayList> m_dictInternetHeaderProps = null;
        public MessageBodyFormat BodyFormat = MessageBodyFormat.olFormatUnspecified;
        public MessageSensitivity Sensitivity = MessageSensitivity.olNormal;
        public string BodyPrefix, InetAcctID, InetAcctName, InternetMessageID, ListUnsubscribe, MD5, NextSendAcct, PrimarySentAcct,
            RemoteEID, TransportMessageHeader, XMailer;
        public DateTime CreationTime, LastModificationTime, ReceivedDateTime;
        public byte[] ByteArrHtmlBody, MimeContent;
    }

    #region Mail enums (Outlook's values)
    public enum MessageBodyFormat
    {
        olFormatUnspecified = 0,
        olFormatPlain,
        olFormatHTML,
        olFormatRichText
    }

    public enum MessageSensitivity
    {
        olNormal = 0,
        olPersonal,
        olPrivate,
        olConfidential
    }
    #endregion
}
