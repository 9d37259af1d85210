using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class ContactItem : MessageItem
    {
        public bool Journal, ReplyRequested, ResponseRequested, Sent, TeamTask;
        public int BodyFormat, ConfDefServerIndex, ContactCharSet, FileUnderId, Gender, ReminderMinutesBeforeStart,
            SelectedMailingAddress, Sensitivity, TaskMode, TaskState;
        public string AddressCountryCode, AssistantName, AssistantTelephoneNumber, Business2TelephoneNumber, BusinessAddress,
            BusinessAddressCity, BusinessAddressCountry, BusinessAddressPostOfficeBox, BusinessAddressPostalCode, BusinessAddressState,
            BusinessAddressStreet, BusinessFaxNumber, BusinessHomePage, BusinessTelephoneNumber, CallbackTelephoneNumber,
            CarTelephoneNumber, Children, CompanyMainTelephoneNumber, CompanyName, ComputerNetworkName, ConfServerNames, ContactAccount,
            ContactItemData, CustomerID, Department, Email1Address, Email1AddressDescription, Email1AddressType, Email1DisplayName,
            Email1EntryID, Email2Address, Email2AddressType, Email2DisplayName, Email2EntryID, Email3Address, Email3AddressType,
            Email3DisplayName, Email3EntryID, FTPSite, Fax1AddrType, Fax1EmailAddress, Fax1OriginalDisplayName, Fax2AddrType,
            Fax2EmailAddress, Fax2OriginalDisplayName, Fax3AddrType, Fax3EmailAddress, Fax3OriginalDisplayName, FileAs, FirstName,
            FullName, GovernmentIDNumber, Hobby, Home2TelephoneNumber, HomeAddress, HomeAddressCity, HomeAddressCountry,
            HomeAddressCountryCode, HomeAddressPostOfficeBox, HomeAddressPostalCode, HomeAddressState, HomeAddressStreet, HomeFaxNumber,
            HomeTelephoneNumber, IMAddress, ISDNNumber, Initials, InternetFreeBusyAddress, JobTitle, Language, LastName, Location,
            MailingAddress, MailingAddressCity, MailingAddressCountry, MailingAddressPostOfficeBox, MailingAddressPostalCode,
            MailingAddressState, MailingAddressStreet, ManagerName, MiddleName, MobileTelephoneNumber, NetMeetingAlias, NetMeetingServer,
            NickName, OfficeLocation, OrganizationalIDNumber, OtherAddress, OtherAddressCity, OtherAddressCountry,
            OtherAddressCountryCode, OtherAddressPostOfficeBox, OtherAddressPostalCode, OtherAddressState, OtherAddressStreet,
            OtherFaxNumber, OtherTelephoneNumber, PagerNumber, PersonalHomePage, PrimaryTelephoneNumber, Profession, RadioTelephoneNumber,
            ReferredBy, ReferredBy2, Spouse, Suffix, TTYTDDTelephoneNumber, TelexNumber, Title, User1, User2, User3, User4,
            UserCertificate, VCardPath, WebPage, WorkAddressCountryCode, YomiCompanyName, YomiFirstName, YomiLastName;
        public DateTime Anniversary, Birthday, CreationTime, TaskStartTime;
        public byte[] CustomFormDiscription, PageDirective;
    }

    [Serializable]
    public class AppointmentItem : MessageItem
    {
        public bool AllDayEvent, AllowNewTimeProposal, ApptCounterProposal, ConferenceServerAllowExternal, ForceUpdateToAllAttendees,
            IsOnlineMeeting, IsRecurring, MeetingRequestWasSent, NetMeetingAutoStart, ResponseRequested, SendAsICal;
        public int ApptAuxFlags, ApptColor, ApptCounterProposalDuration, ApptProposalNum, AutoStartWhen, BodyFormat, BusyStatus, Duration,
            IntendedBusyStatus, MeetingStatus, NetMeetingType, RecurrenceType, ReminderMinutesBeforeStart, Sensitivity, TaskMode;
        public string ConferenceServerPassword, GlobalAppointmentID, ICSPath, Location, MeetingWorkspaceURL, NetMeetingDocPathName,
            NetMeetingOrganizerAlias, NetMeetingServer, NetShowURL, OptionalAttendees, Organizer, RecurrenceState, RecurrenceString,
            RequiredAttendees, Resources, TimeZone;
        public DateTime ClipEnd, ClipStart, CommonEnd, CommonStart, End, EndInEndTimeZone, EndUTC, ReplyTime, Start, StartInStartTimeZone,
            StartUTC;
        public Recurrence RecurrenceObject;
    }

    [Serializable]
    public class TaskItem : MessageItem
    {
        public bool Complete, IsRecurring, Sent, TaskAccepted, TaskDeadOccur, TaskFCreator, TaskResetReminder, TeamTask;
        public int ActualWork, BodyFormat, DelegationState, Ordinal, PercentComplete, Priority, Sensitivity, Status, TaskHistory,
            TotalWork;
        public string CardData, Owner, Recurrence, RecurrenceState, Role, SchedulePlusPriority, StatusOnCompletionRecipients,
            StatusUpdateRecipients;
        public DateTime DateCompleted, DueDate, StartDate;
        public Recurrence ObjectRecurrence;
    }

    [Serializable]
    public class NoteItem : MessageItem
    {
        public int BodyFormat, Color, Height, Left, Sensitivity, Top, Width;
    }

    [Serializable]
    public class JournalItem : MessageItem
    {
    }

    [Serializable]
    public class DistListItem : MessageItem
    {
    }

    /// <summary>
    /// A member of a distribution list or a recipient of a meeting
    /// </summary>
    [Serializable]
    public class DistListEntry
    {
        public string Name, EmailID, Type, EntryID, flags;
    }

    [Serializable]
    public class DocumentItem : GenericEntity
    {
    }

    /// <summary>
    /// Properties of a document (hashed like mails and appointments)
    /// </summary>
    [Serializable]
    public class MetaDataProperties
    {
    }
}
