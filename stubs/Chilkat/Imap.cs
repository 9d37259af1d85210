// Stands in for Chilkat.Imap (Chilkat, commercial, not served): an IMAP session handed on to MailKit's ImapClient.
using System;
using System.Collections.Generic;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace Chilkat
{
    public class Imap
    {
        #region Members
        private readonly ImapClient m_objClient = new ImapClient();
        private IMailFolder m_objFolder;
        #endregion

        #region Properties
        public bool Ssl { get; set; }
        public int Port { get; set; }
        // When false, fetching a mail marks it \Seen on the server.
        public bool PeekMode { get; set; }
        public string LastErrorText { get; private set; } = string.Empty;

        // Messages in the selected mailbox.
        public int NumMessages
        {
            get { return m_objFolder == null ? 0 : m_objFolder.Count; }
        }
        #endregion

        #region Methods
        // Unlocks the Chilkat component itself (not the product's licence): this stand-in has nothing to unlock.
        public bool UnlockComponent(string p_strUnlockCode)
        {
            return true;
        }

        public void ClearSessionLog()
        {
            LastErrorText = string.Empty;
        }

        public bool Connect(string p_strHost)
        {
            return Run(() => m_objClient.Connect(p_strHost, Port, Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None));
        }

        public bool Login(string p_strUser, string p_strPassword)
        {
            return Run(() => m_objClient.Authenticate(p_strUser, p_strPassword));
        }

        // The callers list everything ("" and "*"): all folders of the personal namespace.
        public Mailboxes ListMailboxes(string p_strReference, string p_strPattern)
        {
            List<string> l_lstNames = new List<string>();
            if (!Run(() =>
            {
                foreach (IMailFolder l_objFolder in m_objClient.GetFolders(m_objClient.PersonalNamespaces[0]))
                    l_lstNames.Add(l_objFolder.FullName);
            }))
                return null;
            return new Mailboxes(l_lstNames);
        }

        public bool SelectMailbox(string p_strMailbox)
        {
            return Run(() =>
            {
                // The reader passes the folder path between slashes ("/INBOX/").
                IMailFolder l_objFolder = m_objClient.GetFolder(p_strMailbox.Trim('/'));
                l_objFolder.Open(FolderAccess.ReadWrite);
                m_objFolder = l_objFolder;
            });
        }

        // Fetches one mail by UID or by sequence number (from 1); the mail carries its UID and seen state
        // in the ckx-imap-uid and ckx-imap-seen header fields. Null on failure.
        public Email FetchSingle(int p_nMsgId, bool p_bUid)
        {
            Email l_objEmail = null;
            Run(() =>
            {
                MessageSummaryItems l_items = MessageSummaryItems.UniqueId | MessageSummaryItems.Flags;
                IMessageSummary l_objSummary = (p_bUid
                    ? m_objFolder.Fetch(new[] { new UniqueId((uint)p_nMsgId) }, l_items)
                    : m_objFolder.Fetch(p_nMsgId - 1, p_nMsgId - 1, l_items))[0];
                MimeMessage l_objMessage = m_objFolder.GetMessage(l_objSummary.UniqueId);
                if (!PeekMode)
                    m_objFolder.AddFlags(l_objSummary.UniqueId, MessageFlags.Seen, true);
                l_objMessage.Headers.Add("ckx-imap-uid", l_objSummary.UniqueId.Id.ToString());
                l_objMessage.Headers.Add("ckx-imap-seen", l_objSummary.Flags.Value.HasFlag(MessageFlags.Seen) ? "YES" : "NO");
                l_objEmail = new Email(l_objMessage);
            });
            return l_objEmail;
        }

        // Sets (1) or clears (0) a system flag on the mail's UID. A mail flagged Deleted is expunged at once:
        // the delete-after-download loop fetches message 1 again after each delete.
        public bool SetMailFlag(Email p_objEmail, string p_strFlagName, int p_nValue)
        {
            return Run(() =>
            {
                UniqueId l_uid = UniqueId.Parse(p_objEmail.GetHeaderField("ckx-imap-uid"));
                MessageFlags l_flag = (MessageFlags)Enum.Parse(typeof(MessageFlags), p_strFlagName.TrimStart('\\'), true);
                if (p_nValue == 1)
                    m_objFolder.AddFlags(l_uid, l_flag, true);
                else
                    m_objFolder.RemoveFlags(l_uid, l_flag, true);
                if (l_flag == MessageFlags.Deleted && p_nValue == 1)
                    m_objFolder.Expunge(new[] { l_uid });
            });
        }

        public bool Logout()
        {
            return Run(() => m_objClient.Disconnect(true));
        }

        public bool Disconnect()
        {
            return Run(() => m_objClient.Disconnect(false));
        }

        // Runs one call: true on success, false with LastErrorText set on failure.
        private bool Run(Action p_objCall)
        {
            try
            {
                p_objCall();
                LastErrorText = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
