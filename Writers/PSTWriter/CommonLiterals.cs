using System.Windows.Forms;
namespace TORTEZA.PSTWriter
{
    #region Common Calendar 
    /// <summary>
    /// CommonCalLiterals
    /// </summary>
    class CommonCalLiterals : CommonItemLiterals
    {
        #region Constructor
        public CommonCalLiterals()
        {
        }
        #endregion

        #region Calendar
        /// <summary>
        /// The string constant used for Calendar alt chair form field names
        /// </summary>
        internal static string AltChair = "AltChair";
        /// <summary>
        /// The string constant used for Calendar chair form field names
        /// </summary>
        internal static string Chair = "Chair";
        /// <summary>
        /// The string constant used for Calendar owner form field names
        /// </summary>
        internal static string Owner = "Owner";
        /// <summary>
        /// The string constant used for Calendar copy form field names
        /// </summary>
        internal static string CopyTo = "CopyTo";
        /// <summary>
        /// The string constant used for Calendar blind copy form field names
        /// </summary>
        internal static string BlindCopyTo = "BlindCopyTo";
        /// <summary>
        /// The string constant used for Calendar organizer confidential form field names
        /// </summary>
        internal static string OrgConfidential = "OrgConfidential";
        /// <summary>
        /// The string constant used for Calendar public acces form field names
        /// </summary>
        internal static string PublicAccess = "$PublicAccess";
        /// <summary>
        /// The string constant used for Calendar busy priority form field names
        /// </summary>
        internal static string BusyPriority = "$BusyPriority";
        /// <summary>
        /// The string constant used for Calendar alt FYI name form field names
        /// </summary>
        internal static string AltFYINames = "AltFYINames";
        /// <summary>
        /// The string constant used for Calendar FYI attendees form field names
        /// </summary>
        internal static string FYIAttendees = "FYIAttendees";
        /// <summary>
        /// The string constant used for Calendar Inet FYI names form field names
        /// </summary>
        internal static string INetFYINames = "INetFYINames";
        /// <summary>
        /// The string constant used for Calendar tmpFYI attendees form field names
        /// </summary>
        internal static string tmpFYIAttendees = "tmpFYIAttendees";
        /// <summary>
        /// The string constant used for Calendar RequiredAttendees form field names
        /// </summary>
        internal static string RequiredAttendees = "RequiredAttendees";
        /// <summary>
        /// The string constant used for Calendar AltRequiredNames form field names
        /// </summary>
        internal static string AltRequiredNames = "AltRequiredNames";
        /// <summary>
        /// The string constant used for Calendar INetRequiredNames  form field names
        /// </summary>
        internal static string INetRequiredNames = "INetRequiredNames";
        /// <summary>
        /// The string constant used for Calendar tmpRequiredAttendees  form field names
        /// </summary>
        internal static string tmpRequiredAttendees = "tmpRequiredAttendees";
        /// <summary>
        /// The string constant used for Calendar AltOptNames form field names
        /// </summary>
        internal static string AltOptionalNames = "AltOptionalNames";
        /// <summary>
        /// The string constant used for Calendar INetOptNames form field names
        /// </summary>
        internal static string INetOptionalNames = "INetOptionalNames";
        /// <summary>
        /// The string constant used for Calendar tmpOptNames form field names
        /// </summary>
        internal static string tmpOptionalAttendees = "tmpOptionalAttendees";
        /// <summary>
        /// The string constant used for Calendar Location form field names
        /// </summary>
        internal static string Location = "Location";
        #endregion
        #region Schedule Form
        /// <summary>
        /// The string constant used for Schedule Form Alarm form field names
        /// </summary>
        internal static string Alarm = "$Alarm";

        /// <summary>
        /// The string constant used for Schedule Form AlarmOffset form field names
        /// </summary>
        internal static string AlarmOffset = "$AlarmOffset";

        /// <summary>
        /// The string constant used for Schedule Form AlarmOffsetUnit form field names
        /// </summary>
        internal static string AlarmUnit = "$AlarmUnit";

        /// <summary>
        /// The string constant used for ScheduleForm Repeats form field names
        /// </summary>
        internal static string Repeats = "Repeats";

        /// <summary>
        /// The string constant used for ScheduleForm OrgRepeats form field names
        /// </summary>
        internal static string OrgRepeats = "OrgRepeats";

        /// <summary>
        /// The string constant used for ScheduleForm RepeatForUnit form field names
        /// </summary>
        internal static string RepeatForUnit = "RepeatForUnit";

        /// <summary>
        /// The string constant used for ScheduleForm RepeatUnit form field names
        /// </summary>
        internal static string RepeatUnit = "RepeatUnit";

        /// <summary>
        /// The string constant used for ScheduleForm RepeatInterval form field names
        /// </summary>
        internal static string RepeatInterval = "RepeatInterval";

        /// <summary>
        /// The string constant used for ScheduleForm RepeatHow form field names
        /// </summary>
        internal static string RepeatHow = "RepeatHow";

        /// <summary>
        /// The string constant used for ScheduleForm RepeatHow_U form field values
        /// </summary>
        internal static string RepeatHow_U = "U";

        /// <summary>
        /// The string constant used for ScheduleForm RepeatsType_W form field values
        /// </summary>
        internal static string RepeatsType_W = "W";

        /// <summary>
        /// The string constant used for ScheduleForm Repeat start date form field names
        /// </summary>
        internal static string RepeatStartDate = "RepeatStartDate";

        /// <summary>
        /// The string constant used for ScheduleForm Repeat date form field names
        /// </summary>
        internal static string RepeatEndDates = "RepeatEndDates";

        /// <summary>
        /// The string constant used for ScheduleForm Repeat until form field names
        /// </summary>
        internal static string RepeatUntil = "RepeatUntil";

        /// <summary>
        /// The string constant used for ScheduleForm Repeat duration form field names
        /// </summary>
        internal static string RepeatFor = "RepeatFor";

        /// <summary>
        /// The string constant used for ScheduleForm Repeat Adjust form field names
        /// </summary>
        internal static string RepeatAdjust = "RepeatAdjust";
        #endregion
    }
    #endregion // end of CommonCalLiterals class

    #region CommonContacts 
    /// <summary>
    /// CommonContactsLiterals
    /// </summary>
    class CommonContactsLiterals : CommonItemLiterals
    {
        #region Constructor
        public CommonContactsLiterals()
        {
        }
        #endregion

        #region Person Form
        /// <summary>
        /// The string constant used for Person Form fields 
        /// </summary>
        internal static string FirstName = "FirstName";
        internal static string MiddleInitial = "MiddleInitial";
        internal static string LastName = "LastName";        
        internal static string AltFullName = "AltFullName";        
        internal static string Comment = "Comment";
        internal static string Department = "Department";
        internal static string CompanyName = "CompanyName";
        internal static string JobTitle = "JobTitle";
        internal static string InternetAddress = "InternetAddress";
        internal static string PhoneNumber_6 = "PhoneNumber_6";
        // Office
        internal static string OfficePhoneNumber = "OfficePhoneNumber";        
        internal static string OfficeFaxPhoneNumber = "OfficeFaxPhoneNumber";        
        internal static string OfficeCity = "OfficeCity";        
        internal static string OfficeZip= "OfficeZip";
        internal static string OfficeState = "OfficeState";
        internal static string OfficeStreetAddress = "OfficeStreetAddress";
        internal static string OfficeCountry = "OfficeCountry";
        // Home
        internal static string PhoneNumber = "PhoneNumber";
        internal static string HomePhoneNumber2 = "HomePhoneNumber2";
        internal static string HomeFaxPhoneNumber = "HomeFaxPhoneNumber";
        internal static string City = "City";
        internal static string Country = "Country";
        internal static string Zip = "Zip";
        internal static string State = "State";
        internal static string StreetAddress = "StreetAddress";
        // Other Address
        internal static string OtherCity = "OtherCity";
        internal static string OtherCountry = "OtherCountry";
        internal static string OtherZip = "OtherZip";
        internal static string OtherState = "OtherState";
        internal static string OtherStreetAddress = "OtherStreetAddress";
       
        internal static string MailAddress = "MailAddress";
        internal static string dspEmail1 = "dspEmail1";
        internal static string dspEmail2 = "dspEmail2";
       
        internal static string MiscPhone1 = "MiscPhone1";
        internal static string MiscPhone2 = "MiscPhone2";
        internal static string CellPhoneNumber = "CellPhoneNumber";      
        #endregion // end of Person Form

        #region Group Form
        /// <summary>
        /// The string constant used for Group Form fields 
        /// </summary>
        internal static string Group = "Group";
        internal static string GroupForm = "Group";
        internal static string ListName = "ListName";
        internal static string DisplayName = "DisplayName";
        internal static string Members = "Members";
        #endregion // end of Group Form
    }
    #endregion // end of CommonContactsLiterals class

    #region Common Message
    /// <summary>
    /// CommonMailLiterals
    /// </summary>
    class CommonMailLiterals : CommonItemLiterals
    {
        #region Constructor
        public CommonMailLiterals()
        {
        }
        #endregion
        internal static string SendTo = "SendTo";
        internal static string BlindCopyTo = "BlindCopyTo";
        internal static string CopyTo = "CopyTo";
        #region Memo Form
        /// <summary>
        /// The string constant used for Memo Form fields 
        /// </summary>
        internal static string Memo = "Memo";
        internal static string DeliveryPriority = "DeliveryPriority";
        internal static string Importance = "Importance";
        internal static string Importance_L = "L";
        internal static string Importance_H = "H";
        internal static string KeepPrivate = "$KeepPrivate";
        internal static string OrgConfidential = "OrgConfidential";
        internal static string SENTITEMS = "SENT ITEMS";
        internal static string PostedDate = "PostedDate";
        internal static string DRAFTS = "DRAFTS";
        internal static string DocCreatedDate = "DocCreatedDate";
        internal static string DisplayDate = "DisplayDate";
        internal static string DeliveredDate = "DeliveredDate";
        #endregion // end of Memo Form
    }
    #endregion // end of CommonMailLiterals

    #region Common Task 
    /// <summary>
    /// CommonTaskLiterals
    /// </summary>
    class CommonTaskLiterals : CommonItemLiterals
    {
         #region Constructor
        public CommonTaskLiterals()
        {
        }
        #endregion

        #region ToDoTask
        /// <summary>
        ///  Tasks and ToDo item's fields 
        /// </summary>
        internal static string CopyTo = "CopyTo";
        internal static string Task = "Task";
        internal static string DueDate = "DueDate";
        internal static string Importance = "Importance";
        #endregion
    }
    #endregion // end of CommonTaskLiterals class

    #region Common Journal 
    /// <summary>
    /// CommonJournalLiterals
    /// </summary>
    class CommonJournalLiterals : CommonItemLiterals
    {
        #region Constructor
        public CommonJournalLiterals()
        {
        }
        #endregion

        #region Common Journal 
        /// <summary>
        ///  Journal documen's fields 
        /// </summary>
        internal static string DairyDate = "DairyDate";
        internal static string TimeCreated = "TimeCreated";
        internal static string JournalEntry = "JournalEntry";
        #endregion
    }
    #endregion // end of CommonJournalLiterals class
}
