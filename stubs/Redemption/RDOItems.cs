// Stand-in for Redemption's RDO items (RDOMail, RDOAppointmentItem, RDOContactItem, ...), their attachments, recipients
// and recurrence pattern: see Redemption.cs. Each property set is kept and written to the store file when Save is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using MimeKit;

namespace Redemption
{
    #region Mail
    public class RDOMail : RDOPropertyBag
    {
        internal RDOFolder m_objFolder;
        private XmlElement m_objElement;
        private RDOAttachments m_objAttachments = new RDOAttachments();
        private RDORecipients m_objRecipients = new RDORecipients();
        internal RDORecurrencePattern m_objRecurrence;
        internal RDOUserProperties m_objUserProperties;

        public RDOFolder Parent { get { return m_objFolder; } }
        public RDOAttachments Attachments { get { return m_objAttachments; } }
        public RDORecipients Recipients { get { return m_objRecipients; } }
        public string EntryID { get { return G<string>(); } }
        public bool AlternateRecipientAllowed { set { S(value); } }
        public bool AutoForwarded { set { S(value); } }
        public string BCC { set { S(value); } }
        public string BillingInformation { set { S(value); } }
        public string Body { set { S(value); } }
        public int BodyFormat { set { S(value); } }
        public string CC { set { S(value); } }
        public string Categories { set { S(value); } }
        public string Companies { set { S(value); } }
        public string ConversationTopic { set { S(value); } }
        public DateTime DeferredDeliveryTime { set { S(value); } }
        public bool DeleteAfterSubmit { set { S(value); } }
        public bool DownloadPictures { set { S(value); } }
        public DateTime ExpiryTime { set { S(value); } }
        public DateTime FlagDueBy { set { S(value); } }
        public int FlagIcon { set { S(value); } }
        public string FlagRequest { set { S(value); } }
        public int FlagStatus { set { S(value); } }
        public string HTMLBody { set { S(value); } }
        public bool HidePaperClip { set { S(value); } }
        public int Importance { set { S(value); } }
        public int InternetCodepage { set { S(value); } }
        public string MessageClass { set { S(value); } }
        public string Mileage { set { S(value); } }
        public string NetMeetingServer { set { S(value); } }
        public bool NoAging { set { S(value); } }
        public bool OriginatorDeliveryReportRequested { set { S(value); } }
        public string RTFBody { set { S(value); } }
        public bool ReadReceiptRequested { set { S(value); } }
        public string ReceivedByEntryID { set { S(value); } }
        public string ReceivedByName { set { S(value); } }
        public string ReceivedOnBehalfOfEntryID { set { S(value); } }
        public string ReceivedOnBehalfOfName { set { S(value); } }
        public DateTime ReceivedTime { set { S(value); } }
        public bool RecipientReassignmentProhibited { set { S(value); } }
        public bool ReminderOverrideDefault { set { S(value); } }
        public bool ReminderPlaySound { set { S(value); } }
        public bool ReminderSet { set { S(value); } }
        public string ReminderSoundFile { set { S(value); } }
        public DateTime ReminderTime { set { S(value); } }
        public string SenderEmailAddress { set { S(value); } }
        public string SenderEmailType { set { S(value); } }
        public string SenderEntryID { set { S(value); } }
        public string SenderName { set { S(value); } }
        public int Sensitivity { set { S(value); } }
        public bool Sent { set { S(value); } }
        public DateTime SentOn { set { S(value); } }
        public string SentOnBehalfOfEmailAddress { set { S(value); } }
        public string SentOnBehalfOfEmailType { set { S(value); } }
        public string SentOnBehalfOfEntryID { set { S(value); } }
        public string SentOnBehalfOfName { set { S(value); } }
        public string Subject { set { S(value); } }
        public string To { set { S(value); } }
        public bool UnRead { set { S(value); } }
        public string VotingOptions { set { S(value); } }
        public string VotingResponse { set { S(value); } }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            return m_objRecurrence ?? (m_objRecurrence = new RDORecurrencePattern());
        }

        /// <summary>Writes the item into its folder in the store file (again in place when saved twice).</summary>
        public void Save()
        {
            XmlElement l_objItem = ToXml(m_objFolder.m_objElement.OwnerDocument);
            if (m_objElement == null)
                m_objFolder.m_objElement.AppendChild(l_objItem);
            else
                m_objFolder.m_objElement.ReplaceChild(l_objItem, m_objElement);
            m_objElement = l_objItem;
            m_objFolder.m_objStore.Save();
        }

        /// <summary>Writes the item's XML to the path (the stand-in's form of a saved .msg).</summary>
        public void SaveAs(string Path, object Type = null)
        {
            XmlDocument l_objDoc = new XmlDocument();
            l_objDoc.AppendChild(ToXml(l_objDoc));
            l_objDoc.Save(Path);
        }

        /// <summary>Reads a MIME (EML) file into the item; other formats (iCal, vCard) are kept as their text.</summary>
        public void Import(string Path, object Type)
        {
            int l_intType = Convert.ToInt32(Type);
            if (l_intType < 1024)
            {
                S(File.ReadAllText(Path), ((rdoSaveAsType)l_intType).ToString());
                return;
            }
            MimeMessage l_objMessage = MimeMessage.Load(Path);
            MailboxAddress l_objFrom = l_objMessage.From.Mailboxes.FirstOrDefault();
            S(l_objMessage.Subject, "Subject");
            if (l_objFrom != null)
            {
                S(l_objFrom.Name, "SenderName");
                S(l_objFrom.Address, "SenderEmailAddress");
            }
            S(l_objMessage.To.ToString(), "To");
            S(l_objMessage.Cc.ToString(), "CC");
            S(l_objMessage.Bcc.ToString(), "BCC");
            S(l_objMessage.Date.LocalDateTime, "SentOn");
            S(l_objMessage.MessageId, "0x1035001F");
            S(l_objMessage.TextBody, "Body");
            S(l_objMessage.HtmlBody, "HTMLBody");
            foreach (MimeEntity l_objEntity in l_objMessage.Attachments)
            {
                using (MemoryStream l_objStream = new MemoryStream())
                {
                    if (l_objEntity is MimePart)
                        ((MimePart)l_objEntity).Content.DecodeTo(l_objStream);
                    else
                        ((MessagePart)l_objEntity).Message.WriteTo(l_objStream);
                    RDOAttachment l_objAttachment = m_objAttachments.Add(l_objStream.ToArray(), l_objEntity.ContentDisposition?.FileName ?? l_objEntity.ContentType.Name);
                    if (l_objEntity.ContentId != null)
                        l_objAttachment.set_Fields(0x3712001E, l_objEntity.ContentId);
                }
            }
        }

        private XmlElement ToXml(XmlDocument p_objDoc)
        {
            if (!m_objProps.ContainsKey("EntryID"))
                S(Guid.NewGuid().ToString("N").ToUpper(), "EntryID");
            XmlElement l_objItem = p_objDoc.CreateElement("Item");
            l_objItem.SetAttribute("Type", GetType().Name);
            WriteProperties(l_objItem);
            foreach (RDORecipient l_objRecipient in m_objRecipients.m_lstItems)
                l_objRecipient.Write(l_objItem, "Recipient");
            foreach (RDOAttachment l_objAttachment in m_objAttachments.m_lstItems)
                l_objAttachment.Write(l_objItem, "Attachment");
            if (m_objRecurrence != null)
                m_objRecurrence.Write(l_objItem, "RecurrencePattern");
            if (m_objUserProperties != null)
                foreach (RDOUserProperty l_objProperty in m_objUserProperties.m_lstItems)
                    l_objProperty.Write(l_objItem, "UserProperty");
            return l_objItem;
        }
    }
    #endregion

    #region Attachments
    public class RDOAttachments
    {
        internal List<RDOAttachment> m_lstItems = new List<RDOAttachment>();

        public int Count { get { return m_lstItems.Count; } }

        /// <summary>1-based, as in MAPI.</summary>
        public RDOAttachment this[int Index] { get { return m_lstItems[Index - 1]; } }

        /// <summary>Attaches the file at the path (its content is read now).</summary>
        public RDOAttachment Add(string Source, object Type = null, object Position = null, string DisplayName = null)
        {
            RDOAttachment l_objAttachment = Add(File.ReadAllBytes(Source), DisplayName ?? Path.GetFileName(Source));
            l_objAttachment.S(Type == null ? null : Type.ToString(), "Type");
            l_objAttachment.S(Position, "Position");
            return l_objAttachment;
        }

        internal RDOAttachment Add(byte[] p_arrContent, string p_strFileName)
        {
            RDOAttachment l_objAttachment = new RDOAttachment();
            l_objAttachment.m_arrContent = p_arrContent;
            l_objAttachment.S(p_strFileName, "FileName");
            m_lstItems.Add(l_objAttachment);
            return l_objAttachment;
        }

        public void Remove(int Index)
        {
            m_lstItems.RemoveAt(Index - 1);
        }
    }

    public class RDOAttachment : RDOPropertyBag
    {
        internal byte[] m_arrContent;

        public string FileName { get { return G<string>(); } }
        public bool Hidden { get { return G<bool>(); } set { S(value); } }

        /// <summary>Kept with its item: written when the item is saved.</summary>
        public void Save()
        {
        }

        internal override XmlElement Write(XmlElement p_objItem, string p_strName)
        {
            XmlElement l_objNode = base.Write(p_objItem, p_strName);
            XmlElement l_objContent = p_objItem.OwnerDocument.CreateElement("Content");
            l_objContent.InnerText = Convert.ToBase64String(m_arrContent ?? new byte[0]);
            l_objNode.AppendChild(l_objContent);
            return l_objNode;
        }
    }
    #endregion

    #region Recipients
    public class RDORecipients
    {
        internal List<RDORecipient> m_lstItems = new List<RDORecipient>();

        /// <summary>1-based, as in MAPI.</summary>
        public RDORecipient this[int Index] { get { return m_lstItems[Index - 1]; } }

        public RDORecipient Add(string Name)
        {
            RDORecipient l_objRecipient = new RDORecipient();
            l_objRecipient.S(Name, "Name");
            m_lstItems.Add(l_objRecipient);
            l_objRecipient.Index = m_lstItems.Count;
            return l_objRecipient;
        }

        public RDORecipient AddEx(string Name, string Address, string AddressType, object Type)
        {
            RDORecipient l_objRecipient = Add(Name);
            l_objRecipient.Address = Address;
            l_objRecipient.S(AddressType, "AddressType");
            l_objRecipient.S(Type.ToString(), "Type");
            return l_objRecipient;
        }

        /// <summary>No address book here: the recipients stay as given.</summary>
        public bool ResolveAll(bool ShowDialog = false)
        {
            return true;
        }
    }

    public class RDORecipient : RDOPropertyBag
    {
        public int Index { get; internal set; }
        public string Address { get { return G<string>(); } set { S(value); } }
    }
    #endregion

    #region Recurrence and user properties
    public class RDORecurrencePattern : RDOPropertyBag
    {
        public int DayOfMonth { get { return G<int>(); } set { S(value); } }
        public int DayOfWeekMask { get { return G<int>(); } set { S(value); } }
        public int Instance { set { S(value); } }
        public int Interval { set { S(value); } }
        public int MonthOfYear { set { S(value); } }
        public bool NoEndDate { set { S(value); } }
        public int Occurrences { set { S(value); } }
        public DateTime PatternEndDate { set { S(value); } }
        public rdoRecurrenceEndKind PatternEndKind { set { S(value); } }
        public DateTime PatternStartDate { set { S(value); } }
        public bool REgenerate { set { S(value); } }
        public rdoRecurrenceType RecurrenceType { set { S(value); } }
    }

    public class RDOUserProperties
    {
        internal List<RDOUserProperty> m_lstItems = new List<RDOUserProperty>();

        public RDOUserProperty Add(string Name, object Type, bool AddToFolderFields = false, object DisplayFormat = null)
        {
            RDOUserProperty l_objProperty = new RDOUserProperty();
            l_objProperty.S(Name, "Name");
            l_objProperty.S(Type.ToString(), "Type");
            m_lstItems.Add(l_objProperty);
            return l_objProperty;
        }
    }

    public class RDOUserProperty : RDOPropertyBag
    {
        public object Value { set { S(value); } }
    }
    #endregion

    #region Items
    public class RDOAppointmentItem : RDOMail
    {
        public bool AllDayEvent { set { S(value); } }
        public rdoBusyStatus BusyStatus { set { S(value); } }
        public bool ConferenceServerAllowExternal { set { S(value); } }
        public string ConferenceServerPassword { set { S(value); } }
        public int Duration { get { return G<int>(); } set { S(value); } }
        public DateTime End { set { S(value); } }
        public DateTime EndInEndTimeZone { set { S(value); } }
        public DateTime EndUTC { set { S(value); } }
        public bool ForceUpdateToAllAttendees { set { S(value); } }
        public string GlobalAppointmentID { set { S(value); } }
        public bool IsOnlineMeeting { set { S(value); } }
        public string Location { set { S(value); } }
        public rdoMeetingStatus MeetingStatus { set { S(value); } }
        public string MeetingWorkspaceURL { set { S(value); } }
        public bool NetMeetingAutoStart { set { S(value); } }
        public string NetMeetingDocPathName { set { S(value); } }
        public string NetMeetingOrganizerAlias { set { S(value); } }
        public rdoNetMeetingType NetMeetingType { set { S(value); } }
        public string NetShowURL { set { S(value); } }
        public string OptionalAttendees { set { S(value); } }
        public int ReminderMinutesBeforeStart { set { S(value); } }
        public DateTime ReplyTime { set { S(value); } }
        public string Resources { set { S(value); } }
        public bool ResponseRequested { set { S(value); } }
        public bool SendAsICal { set { S(value); } }
        public DateTime Start { set { S(value); } }
        public DateTime StartInStartTimeZone { set { S(value); } }
        public DateTime StartUTC { set { S(value); } }
    }

    public class RDOContactItem : RDOMail
    {
        public DateTime Anniversary { set { S(value); } }
        public string AssistantName { set { S(value); } }
        public string AssistantTelephoneNumber { set { S(value); } }
        public DateTime Birthday { set { S(value); } }
        public string Business2TelephoneNumber { set { S(value); } }
        public string BusinessAddress { set { S(value); } }
        public string BusinessAddressCity { set { S(value); } }
        public string BusinessAddressCountry { set { S(value); } }
        public string BusinessAddressPostOfficeBox { set { S(value); } }
        public string BusinessAddressPostalCode { set { S(value); } }
        public string BusinessAddressState { set { S(value); } }
        public string BusinessAddressStreet { set { S(value); } }
        public string BusinessFaxNumber { set { S(value); } }
        public string BusinessHomePage { set { S(value); } }
        public string BusinessTelephoneNumber { set { S(value); } }
        public string CallbackTelephoneNumber { set { S(value); } }
        public string CarTelephoneNumber { set { S(value); } }
        public string Children { set { S(value); } }
        public string CompanyMainTelephoneNumber { set { S(value); } }
        public string CompanyName { set { S(value); } }
        public string ComputerNetworkName { set { S(value); } }
        public string ContactAccount { set { S(value); } }
        public string CustomerID { set { S(value); } }
        public string Department { set { S(value); } }
        public string Email1Address { set { S(value); } }
        public string Email1AddressType { set { S(value); } }
        public string Email1DisplayName { set { S(value); } }
        public string Email1EntryID { set { S(value); } }
        public string Email2Address { set { S(value); } }
        public string Email2AddressType { set { S(value); } }
        public string Email2DisplayName { set { S(value); } }
        public string Email2EntryID { set { S(value); } }
        public string Email3Address { set { S(value); } }
        public string Email3AddressType { set { S(value); } }
        public string Email3DisplayName { set { S(value); } }
        public string Email3EntryID { set { S(value); } }
        public string FTPSite { set { S(value); } }
        public string FileAs { set { S(value); } }
        public rdoFileUnderId FileUnderId { set { S(value); } }
        public string FirstName { set { S(value); } }
        public string FullName { set { S(value); } }
        public rdoGender Gender { set { S(value); } }
        public string GovernmentIDNumber { set { S(value); } }
        public string Hobby { set { S(value); } }
        public string Home2TelephoneNumber { set { S(value); } }
        public string HomeAddress { set { S(value); } }
        public string HomeAddressCity { set { S(value); } }
        public string HomeAddressCountry { set { S(value); } }
        public string HomeAddressPostOfficeBox { set { S(value); } }
        public string HomeAddressPostalCode { set { S(value); } }
        public string HomeAddressState { set { S(value); } }
        public string HomeAddressStreet { set { S(value); } }
        public string HomeFaxNumber { set { S(value); } }
        public string HomeTelephoneNumber { set { S(value); } }
        public string IMAddress { set { S(value); } }
        public string ISDNNumber { set { S(value); } }
        public string Initials { set { S(value); } }
        public string InternetFreeBusyAddress { set { S(value); } }
        public string JobTitle { set { S(value); } }
        public bool Journal { set { S(value); } }
        public string Language { set { S(value); } }
        public string LastName { set { S(value); } }
        public string MailingAddress { set { S(value); } }
        public string MailingAddressCity { set { S(value); } }
        public string MailingAddressCountry { set { S(value); } }
        public string MailingAddressPostOfficeBox { set { S(value); } }
        public string MailingAddressPostalCode { set { S(value); } }
        public string MailingAddressState { set { S(value); } }
        public string MailingAddressStreet { set { S(value); } }
        public string ManagerName { set { S(value); } }
        public string MiddleName { set { S(value); } }
        public string MobileTelephoneNumber { set { S(value); } }
        public string NetMeetingAlias { set { S(value); } }
        public string NickName { set { S(value); } }
        public string OfficeLocation { set { S(value); } }
        public string OrganizationalIDNumber { set { S(value); } }
        public string OtherAddress { set { S(value); } }
        public string OtherAddressCity { set { S(value); } }
        public string OtherAddressCountry { set { S(value); } }
        public string OtherAddressPostOfficeBox { set { S(value); } }
        public string OtherAddressPostalCode { set { S(value); } }
        public string OtherAddressState { set { S(value); } }
        public string OtherAddressStreet { set { S(value); } }
        public string OtherFaxNumber { set { S(value); } }
        public string OtherTelephoneNumber { set { S(value); } }
        public string PagerNumber { set { S(value); } }
        public string PersonalHomePage { set { S(value); } }
        public string PrimaryTelephoneNumber { set { S(value); } }
        public string Profession { set { S(value); } }
        public string RadioTelephoneNumber { set { S(value); } }
        public string ReferredBy { set { S(value); } }
        public rdoMailingAddress SelectedMailingAddress { set { S(value); } }
        public string Spouse { set { S(value); } }
        public string Suffix { set { S(value); } }
        public string TTYTDDTelephoneNumber { set { S(value); } }
        public string TelexNumber { set { S(value); } }
        public string Title { set { S(value); } }
        public string User1 { set { S(value); } }
        public string User2 { set { S(value); } }
        public string User3 { set { S(value); } }
        public string User4 { set { S(value); } }
        public string UserCertificate { set { S(value); } }
        public string WebPage { set { S(value); } }
        public string YomiCompanyName { set { S(value); } }
        public string YomiFirstName { set { S(value); } }
        public string YomiLastName { set { S(value); } }
        public RDOUserProperties UserProperties { get { return m_objUserProperties ?? (m_objUserProperties = new RDOUserProperties()); } }

        /// <summary>Keeps the picture file's content with the contact.</summary>
        public void AddPicture(string Path)
        {
            Attachments.Add(File.ReadAllBytes(Path), "ContactPicture.jpg");
        }
    }

    public class RDOTaskItem : RDOMail
    {
        public int ActualWork { set { S(value); } }
        public string CardData { set { S(value); } }
        public bool Complete { set { S(value); } }
        public DateTime DateCompleted { set { S(value); } }
        public rdoTaskDelegationState DelegationState { set { S(value); } }
        public DateTime DueDate { set { S(value); } }
        public int Ordinal { set { S(value); } }
        public string Owner { set { S(value); } }
        public int PercentComplete { set { S(value); } }
        public string Role { set { S(value); } }
        public string SchedulePlusPriority { set { S(value); } }
        public DateTime StartDate { set { S(value); } }
        public int Status { set { S(value); } }
        public string StatusOnCompletionRecipients { set { S(value); } }
        public string StatusUpdateRecipients { set { S(value); } }
        public bool TeamTask { set { S(value); } }
        public int TotalWork { set { S(value); } }
    }

    public class RDONoteItem : RDOMail
    {
        public rdoNoteColor Color { set { S(value); } }
        public int Height { set { S(value); } }
        public int Left { set { S(value); } }
        public int Top { set { S(value); } }
        public int Width { set { S(value); } }
    }

    public class RDOJournalItem : RDOMail
    {
    }

    public class RDODistListItem : RDOMail
    {
    }
    #endregion
}
