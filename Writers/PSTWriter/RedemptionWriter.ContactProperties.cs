/*
 * Fills a Redemption RDOContactItem from a ContactItem by copying its fields, custom user
 * properties and attachments onto the target object. Most fields are copied directly. Dates equal
 * to DateTime.MinValue or DateTime.MaxValue are treated as "not set" and skipped, and numeric
 * codes are only cast to Redemption enums when they fall in a checked range. Some values have no
 * typed property and are written as MAPI named properties through the Fields indexer. Attachment
 * bytes are first written to files under m_strTempFolderPath and then attached from those paths,
 * except embedded items, which are handed to MapToRDOEmbeddedAttachmentObject. Failures are logged
 * through m_objLogFile, and several sections have their own try blocks so that one bad value does
 * not stop the rest of the copy.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using Logger;
using Redemption;
namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region SetUp Contact Attributes

        /// <summary>
        /// Function to set msg properties for the contact item. These properties to be set and method 
        /// to be used for setting it is different from the generic message item and therefore was put in
        /// a separate function.
        /// </summary>
        /// <param name="f_contactItem">contact item</param>
        /// <param name="f_objRDOContact">rdo contact item</param>
        private void SetContactProperties(ContactItem f_contactItem, ref RDOContactItem f_objRDOContact)
        {
            // The outer try catches anything the inner blocks do not handle. If it fires, every
            // assignment made before the failing line stays on f_objRDOContact and every later one
            // is skipped, so the order of the assignments decides how much of a partly broken item
            // survives.
            try
            {
                //body, html body and rtfbody property
                if (!String.IsNullOrEmpty(f_contactItem.Body))
                    f_objRDOContact.Body = f_contactItem.Body;

                if (!String.IsNullOrEmpty(f_contactItem.HTMLBody))
                    f_objRDOContact.HTMLBody = f_contactItem.HTMLBody;

                // RTFBody is copied only when Body is null, not merely empty. For example, a Body
                // of "" with an RTF body present skips the RTF, while a null Body with the same
                // RTF body sends it to the target after the plain and HTML bodies.
                if (!String.IsNullOrEmpty(f_contactItem.RTFBody) && f_contactItem.Body == null)
                    f_objRDOContact.RTFBody = f_contactItem.RTFBody;

                f_objRDOContact.AlternateRecipientAllowed = f_contactItem.AlternateRecipientAllowed;

                // DateTime.MinValue and DateTime.MaxValue act as "no value" sentinels throughout
                // this method. Any date equal to either one is left untouched on the target
                // instead of being written as an extreme date.
                if (f_contactItem.Anniversary != DateTime.MinValue && f_contactItem.Anniversary != DateTime.MaxValue)
                    f_objRDOContact.Anniversary = f_contactItem.Anniversary;

                f_objRDOContact.AssistantName = f_contactItem.AssistantName;

                f_objRDOContact.AssistantTelephoneNumber = f_contactItem.AssistantTelephoneNumber;

                f_objRDOContact.AutoForwarded = f_contactItem.AutoForwarded;

                f_objRDOContact.BCC = f_contactItem.BCC;

                f_objRDOContact.BillingInformation = f_contactItem.BillingInformation;

                if (f_contactItem.Birthday != DateTime.MinValue && f_contactItem.Birthday != DateTime.MaxValue)
                    f_objRDOContact.Birthday = f_contactItem.Birthday;

                f_objRDOContact.Business2TelephoneNumber = f_contactItem.Business2TelephoneNumber;

                f_objRDOContact.BusinessAddress = f_contactItem.BusinessAddress;

                f_objRDOContact.BusinessAddressCity = f_contactItem.BusinessAddressCity;

                f_objRDOContact.BusinessAddressCountry = f_contactItem.BusinessAddressCountry;

                f_objRDOContact.BusinessAddressPostalCode = f_contactItem.BusinessAddressPostalCode;

                f_objRDOContact.BusinessAddressPostOfficeBox = f_contactItem.BusinessAddressPostOfficeBox;

                f_objRDOContact.BusinessAddressState = f_contactItem.BusinessAddressState;

                f_objRDOContact.BusinessAddressStreet = f_contactItem.BusinessAddressStreet;

                f_objRDOContact.BusinessFaxNumber = f_contactItem.BusinessFaxNumber;

                f_objRDOContact.BusinessHomePage = f_contactItem.BusinessHomePage;

                f_objRDOContact.BusinessTelephoneNumber = f_contactItem.BusinessTelephoneNumber;

                f_objRDOContact.CallbackTelephoneNumber = f_contactItem.CallbackTelephoneNumber;

                f_objRDOContact.CarTelephoneNumber = f_contactItem.CarTelephoneNumber;

                // Categories is wrapped in its own try so that a failure here is logged and the
                // copy goes on with CC and the remaining fields, instead of dropping into the
                // outer catch.
                try
                {
                    f_objRDOContact.Categories = f_contactItem.Categories;
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "SetContactProperties", "error in setting categories", ex);
                }

                f_objRDOContact.CC = f_contactItem.CC;
                f_objRDOContact.Children = f_contactItem.Children;

                // These empty checks only guard the first CompanyName write. The unconditional
                // assignment a few lines below copies CompanyName again whatever its value.
                if (!String.IsNullOrEmpty(f_contactItem.Companies))
                    f_objRDOContact.Companies = f_contactItem.Companies;

                if (!String.IsNullOrEmpty(f_contactItem.CompanyName))
                    f_objRDOContact.CompanyName = f_contactItem.CompanyName;

                f_objRDOContact.CompanyMainTelephoneNumber = f_contactItem.CompanyMainTelephoneNumber;

                f_objRDOContact.CompanyName = f_contactItem.CompanyName;

                f_objRDOContact.ComputerNetworkName = f_contactItem.ComputerNetworkName;

                f_objRDOContact.ContactAccount = f_contactItem.ContactAccount;

                f_objRDOContact.ConversationTopic = f_contactItem.ConversationTopic;

                f_objRDOContact.CustomerID = f_contactItem.CustomerID;

                if (f_contactItem.DeferredDeliveryTime != DateTime.MaxValue && f_contactItem.DeferredDeliveryTime != DateTime.MinValue)
                    f_objRDOContact.DeferredDeliveryTime = f_contactItem.DeferredDeliveryTime;

                f_objRDOContact.DeleteAfterSubmit = f_contactItem.DeleteAfterSubmit;

                f_objRDOContact.Department = f_contactItem.Department;

                f_objRDOContact.DownloadPictures = f_contactItem.DownloadPictures;

                // When the first e-mail address is empty, the address description is stored in a
                // named property instead. The display name below is written through Fields in both
                // cases.
                if (!String.IsNullOrEmpty(f_contactItem.Email1Address))
                    f_objRDOContact.Email1Address = f_contactItem.Email1Address;
                else
                    f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8084001F"] = f_contactItem.Email1AddressDescription;

                f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8080001F"] = f_contactItem.Email1DisplayName;

                f_objRDOContact.Email2Address = f_contactItem.Email2Address;

                f_objRDOContact.Email2DisplayName = f_contactItem.Email2DisplayName;

                f_objRDOContact.Email3Address = f_contactItem.Email3Address;

                f_objRDOContact.Email3DisplayName = f_contactItem.Email3DisplayName;

                if (f_contactItem.ExpiryTime != DateTime.MaxValue && f_contactItem.ExpiryTime != DateTime.MinValue)
                    f_objRDOContact.ExpiryTime = f_contactItem.ExpiryTime;

                f_objRDOContact.FileAs = f_contactItem.FileAs;

                // FileUnderId is cast to rdoFileUnderId only when it lies between 1 and 5
                // inclusive. For example, 3 is cast and assigned, while 0 or 6 leave the target's
                // existing value alone.
                if (f_contactItem.FileUnderId > 0 && f_contactItem.FileUnderId < 6)
                    f_objRDOContact.FileUnderId = (rdoFileUnderId)f_contactItem.FileUnderId;

                f_objRDOContact.FirstName = f_contactItem.FirstName;

                if (f_contactItem.FlagDueBy != DateTime.MinValue && f_contactItem.FlagDueBy != DateTime.MaxValue)
                    f_objRDOContact.FlagDueBy = f_contactItem.FlagDueBy;

                f_objRDOContact.FlagIcon = f_contactItem.FlagIcon;

                f_objRDOContact.FlagRequest = f_contactItem.FlagRequest;

                f_objRDOContact.FlagStatus = f_contactItem.FlagStatus;

                //TaskState for Task Items only
                f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81010003"] = f_contactItem.TaskState;
                //Set this field only if it is enumarted as a Team Task.
                if (f_contactItem.TeamTask)
                {
                    // TaskState above is written unconditionally, but the TeamTask named property
                    // is only written when the flag is true, so a false flag leaves that property
                    // absent rather than storing false.
                    f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8103000B"] = f_contactItem.TeamTask;
                }

                f_objRDOContact.FTPSite = f_contactItem.FTPSite;

                f_objRDOContact.FullName = f_contactItem.FullName;

                // Gender and, further down, SelectedMailingAddress are cast straight to Redemption
                // enums with no range check, unlike FileUnderId and Importance.
                f_objRDOContact.Gender = (rdoGender)f_contactItem.Gender;

                f_objRDOContact.GovernmentIDNumber = f_contactItem.GovernmentIDNumber;

                f_objRDOContact.HidePaperClip = f_contactItem.HidePaperClip;

                f_objRDOContact.Hobby = f_contactItem.Hobby;

                f_objRDOContact.Home2TelephoneNumber = f_contactItem.Home2TelephoneNumber;

                f_objRDOContact.HomeAddress = f_contactItem.HomeAddress;

                f_objRDOContact.HomeAddressCity = f_contactItem.HomeAddressCity;

                f_objRDOContact.HomeAddressCountry = f_contactItem.HomeAddressCountry;

                f_objRDOContact.HomeAddressPostalCode = f_contactItem.HomeAddressPostalCode;

                f_objRDOContact.HomeAddressPostOfficeBox = f_contactItem.HomeAddressPostOfficeBox;

                f_objRDOContact.HomeAddressState = f_contactItem.HomeAddressState;

                f_objRDOContact.HomeAddressStreet = f_contactItem.HomeAddressStreet;

                f_objRDOContact.HomeFaxNumber = f_contactItem.HomeFaxNumber;

                f_objRDOContact.HomeTelephoneNumber = f_contactItem.HomeTelephoneNumber;

                f_objRDOContact.IMAddress = f_contactItem.IMAddress;

                // Importance is copied only for values 0, 1 or 2. Anything outside that range
                // keeps the target's current importance.
                if (f_contactItem.Importance >= 0 && f_contactItem.Importance <= 2)
                    f_objRDOContact.Importance = f_contactItem.Importance;

                f_objRDOContact.Initials = f_contactItem.Initials;

                f_objRDOContact.InternetCodepage = f_contactItem.InternetCodepage;

                f_objRDOContact.InternetFreeBusyAddress = f_contactItem.InternetFreeBusyAddress;

                f_objRDOContact.ISDNNumber = f_contactItem.ISDNNumber;

                f_objRDOContact.JobTitle = f_contactItem.JobTitle;

                f_objRDOContact.Journal = f_contactItem.Journal;

                f_objRDOContact.Language = f_contactItem.Language;

                f_objRDOContact.LastName = f_contactItem.LastName;

                f_objRDOContact.MailingAddress = f_contactItem.MailingAddress;

                f_objRDOContact.MailingAddressCity = f_contactItem.MailingAddressCity;

                f_objRDOContact.MailingAddressCountry = f_contactItem.MailingAddressCountry;

                f_objRDOContact.MailingAddressPostalCode = f_contactItem.MailingAddressPostalCode;

                f_objRDOContact.MailingAddressPostOfficeBox = f_contactItem.MailingAddressPostOfficeBox;

                f_objRDOContact.MailingAddressState = f_contactItem.MailingAddressState;

                f_objRDOContact.MailingAddressStreet = f_contactItem.MailingAddressStreet;

                f_objRDOContact.ManagerName = f_contactItem.ManagerName;

                // MessageClass is fixed to "IPM.Contact" here, whatever the source item carried.
                f_objRDOContact.MessageClass = "IPM.Contact";

                f_objRDOContact.MiddleName = f_contactItem.MiddleName;

                f_objRDOContact.Mileage = f_contactItem.Mileage;

                f_objRDOContact.MobileTelephoneNumber = f_contactItem.MobileTelephoneNumber;

                f_objRDOContact.NetMeetingAlias = f_contactItem.NetMeetingAlias;

                f_objRDOContact.NetMeetingServer = f_contactItem.NetMeetingServer;

                f_objRDOContact.NickName = f_contactItem.NickName;

                f_objRDOContact.NoAging = f_contactItem.NoAging;

                f_objRDOContact.OfficeLocation = f_contactItem.OfficeLocation;

                f_objRDOContact.OrganizationalIDNumber = f_contactItem.OrganizationalIDNumber;

                f_objRDOContact.OriginatorDeliveryReportRequested = f_contactItem.OriginatorDeliveryReportRequested;

                f_objRDOContact.OtherAddress = f_contactItem.OtherAddress;

                f_objRDOContact.OtherAddressCity = f_contactItem.OtherAddressCity;

                f_objRDOContact.OtherAddressCountry = f_contactItem.OtherAddressCountry;

                f_objRDOContact.OtherAddressPostalCode = f_contactItem.OtherAddressPostalCode;

                f_objRDOContact.OtherAddressPostOfficeBox = f_contactItem.OtherAddressPostOfficeBox;

                f_objRDOContact.OtherAddressState = f_contactItem.OtherAddressState;

                f_objRDOContact.OtherAddressStreet = f_contactItem.OtherAddressStreet;

                f_objRDOContact.OtherFaxNumber = f_contactItem.OtherFaxNumber;

                f_objRDOContact.OtherTelephoneNumber = f_contactItem.OtherTelephoneNumber;

                f_objRDOContact.PagerNumber = f_contactItem.PagerNumber;

                f_objRDOContact.PersonalHomePage = f_contactItem.PersonalHomePage;

                f_objRDOContact.PrimaryTelephoneNumber = f_contactItem.PrimaryTelephoneNumber;

                f_objRDOContact.Profession = f_contactItem.Profession;

                f_objRDOContact.RadioTelephoneNumber = f_contactItem.RadioTelephoneNumber;

                f_objRDOContact.ReadReceiptRequested = f_contactItem.ReadReceiptRequested;

                f_objRDOContact.ReceivedByEntryID = f_contactItem.ReceivedByEntryID;

                f_objRDOContact.ReceivedByName = f_contactItem.ReceivedByName;

                f_objRDOContact.ReceivedOnBehalfOfEntryID = f_contactItem.ReceivedOnBehalfOfEntryID;

                f_objRDOContact.ReceivedOnBehalfOfName = f_contactItem.ReceivedOnBehalfOfName;

                if (f_contactItem.ReceivedTime != DateTime.MinValue && f_contactItem.ReceivedTime != DateTime.MaxValue)
                    f_objRDOContact.ReceivedTime = f_contactItem.ReceivedTime;

                f_objRDOContact.RecipientReassignmentProhibited = f_contactItem.RecipientReassignmentProhibited;

                f_objRDOContact.FlagStatus = f_contactItem.FlagStatus;

                f_objRDOContact.ReferredBy = f_contactItem.ReferredBy;
                //In Contact items, Days are added to the date to avoid mismatch of dates due the time zone offset.
                if (f_contactItem.ExpiryTime > DateTime.MinValue && f_contactItem.ExpiryTime != DateTime.MaxValue)
                    f_objRDOContact.ExpiryTime = f_contactItem.ExpiryTime.AddDays(1);

                // The ExpiryTime assignment just above replaces the one made earlier in this
                // method with the same date plus one day, and the task start time gets the same
                // one-day shift. For example, a source value at midnight of a given day is stored
                // as midnight of the following day. Unlike the earlier checks, these two use
                // "greater than MinValue" together with "not MaxValue".
                if (f_contactItem.TaskStartTime > DateTime.MinValue && f_contactItem.TaskStartTime != DateTime.MaxValue)
                    f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81040040"] = f_contactItem.TaskStartTime.AddDays(1);

                // In Journal Items Contacts has to be stored in the Contact Field.
                f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8586001F"] = f_contactItem.Contacts;

                // In Journal Items CreationTime which actually is Start Time has to be stored in the Creation Time Field.
                if (f_contactItem.CreationTime > DateTime.MinValue)
                    f_objRDOContact.Fields["DAV:creationdate"] = f_contactItem.CreationTime;

                //Reminder Entries
                if (f_contactItem.ReminderSet)
                {
                    // Every reminder field, plus a second copy of ReferredBy, is written only when
                    // the source has ReminderSet true. A ReminderTime equal to either sentinel is
                    // still skipped inside this block.
                    f_objRDOContact.ReferredBy = f_contactItem.ReferredBy;

                    f_objRDOContact.ReminderOverrideDefault = f_contactItem.ReminderOverrideDefault;

                    f_objRDOContact.ReminderPlaySound = f_contactItem.ReminderPlaySound;

                    f_objRDOContact.ReminderSet = f_contactItem.ReminderSet;

                    f_objRDOContact.ReminderSoundFile = f_contactItem.ReminderSoundFile;

                    if (f_contactItem.ReminderTime != DateTime.MaxValue && f_contactItem.ReminderTime != DateTime.MinValue)
                        f_objRDOContact.ReminderTime = f_contactItem.ReminderTime;
                }

                // SelectedMailingAddress uses the same unchecked enum cast as Gender.
                f_objRDOContact.SelectedMailingAddress = (rdoMailingAddress)f_contactItem.SelectedMailingAddress;

                f_objRDOContact.SenderEmailAddress = f_contactItem.SenderEmailAddress;
                f_objRDOContact.SenderEmailType = f_contactItem.SenderEmailType;

                f_objRDOContact.SenderEntryID = f_contactItem.SenderEntryID;

                f_objRDOContact.SenderName = f_contactItem.SenderName;

                f_objRDOContact.Sensitivity = f_contactItem.Sensitivity;

                f_objRDOContact.Sent = f_contactItem.Sent;

                if (f_contactItem.SentOn != DateTime.MaxValue && f_contactItem.SentOn != DateTime.MinValue)
                    f_objRDOContact.SentOn = f_contactItem.SentOn;

                f_objRDOContact.SentOnBehalfOfEmailAddress = f_contactItem.SentOnBehalfOfEmailAddress;

                f_objRDOContact.SentOnBehalfOfEmailType = f_contactItem.SentOnBehalfOfEmailType;

                f_objRDOContact.SentOnBehalfOfEntryID = f_contactItem.SentOnBehalfOfEntryID;

                f_objRDOContact.SentOnBehalfOfName = f_contactItem.SentOnBehalfOfName;

                f_objRDOContact.Spouse = f_contactItem.Spouse;

                f_objRDOContact.Subject = f_contactItem.Subject;

                f_objRDOContact.Suffix = f_contactItem.Suffix;

                f_objRDOContact.TelexNumber = f_contactItem.TelexNumber;

                f_objRDOContact.Title = f_contactItem.Title;

                f_objRDOContact.To = f_contactItem.To;

                f_objRDOContact.TTYTDDTelephoneNumber = f_contactItem.TTYTDDTelephoneNumber;

                f_objRDOContact.UnRead = f_contactItem.UnRead;

                f_objRDOContact.User1 = f_contactItem.User1;

                f_objRDOContact.User2 = f_contactItem.User2;

                f_objRDOContact.User3 = f_contactItem.User3;

                f_objRDOContact.User4 = f_contactItem.User4;

                f_objRDOContact.UserCertificate = f_contactItem.UserCertificate;

                f_objRDOContact.VotingOptions = f_contactItem.VotingOptions;

                f_objRDOContact.VotingResponse = f_contactItem.VotingResponse;

                f_objRDOContact.WebPage = f_contactItem.WebPage;

                f_objRDOContact.YomiCompanyName = f_contactItem.YomiCompanyName;

                f_objRDOContact.YomiFirstName = f_contactItem.YomiFirstName;

                f_objRDOContact.YomiLastName = f_contactItem.YomiLastName;

                //check if there are any custom properties
                try
                {
                    // Custom properties are processed only when the hash exists. This block has
                    // its own try, so a failure here is logged and attachment processing below
                    // still runs.
                    if (f_contactItem != null && f_contactItem.m_objCustomPropertiesHash != null)
                    {
                        f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/850F0102"] = f_contactItem.CustomFormDiscription;
                        // These three named properties (a form description, a fixed integer and
                        // the page directive) are written once per item before any user property
                        // is added. They are written only when a custom-properties hash is
                        // present.
                        f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85420003"] = 50331648;
                        f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85130102"] = f_contactItem.PageDirective;
                        // objUserProperty is reused for every key. Each pass assigns it from
                        // UserProperties.Add before its Value is set, so a value left over from an
                        // earlier key is never written.
                        RDOUserProperty objUserProperty = null;
                        //set custom fields
                        foreach (string strName in f_contactItem.m_objCustomPropertiesHash.Keys)
                        {
                            // Null or empty keys are skipped silently. Each remaining key gets its
                            // own try, so one failing Add or Value assignment is logged with the
                            // key name and the loop moves on to the next key.
                            if (string.IsNullOrEmpty(strName) == false)
                            {
                                try
                                {
                                    if (f_contactItem.m_objCustomPropertiesDataType != null)
                                    {
                                        int nValue = 0;
                                        // TryGetValue leaves nValue at 0 when the key has no
                                        // recorded type, and 0 is not a case below. Such keys
                                        // therefore fall to the default branch, the same as
                                        // unknown codes.
                                        f_contactItem.m_objCustomPropertiesDataType.TryGetValue(strName, out nValue);

                                        // Each type code maps to a Redemption user property type,
                                        // and every Add passes true and 8 as its remaining
                                        // arguments. For example, codes 2, 14 and 5 all become
                                        // olNumber, code 9 becomes olText and code 11 becomes
                                        // olYesNo.
                                        switch (nValue)
                                        {
                                            case 2:
                                            case 14:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olNumber, true, 8);
                                                break;

                                            case 3:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olDuration, true, 8);
                                                break;

                                            case 4:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olInteger, true, 8);
                                                break;

                                            case 5:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olNumber, true, 8);
                                                break;

                                            case 6:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olCurrency, true, 8);
                                                break;

                                            case 7:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olDateTime, true, 8);
                                                break;

                                            case 9:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olText, true, 8);
                                                break;

                                            case 11:
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olYesNo, true, 8);
                                                break;

                                            // In the default branch the choice between keywords
                                            // and text depends only on the name. For example,
                                            // "ProjectKeywords" with no recorded type is added as
                                            // olKeywords, while "Notes" is added as olText.
                                            default:
                                                //if its a message key word, assign it a keywords type
                                                if (strName.Contains("Keyword"))
                                                {
                                                    objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olKeywords, true, 8);
                                                }
                                                else
                                                {
                                                    objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olText, true, 8);
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // When there is no data-type dictionary at all, every
                                        // custom property is added as olKeywords regardless of its
                                        // name or value.
                                        objUserProperty = f_objRDOContact.UserProperties.Add(strName, rdoUserPropertyType.olKeywords, true, 8);
                                    }

                                    // A null value in the hash leaves the new property with no
                                    // Value assigned. A value whose ToString() is empty is stored
                                    // as "", and any other value is assigned as the original
                                    // object rather than its string form.
                                    if (f_contactItem.m_objCustomPropertiesHash[strName] != null)
                                    {
                                        if (!string.IsNullOrEmpty(f_contactItem.m_objCustomPropertiesHash[strName].ToString()))
                                            objUserProperty.Value = f_contactItem.m_objCustomPropertiesHash[strName];
                                        else
                                            objUserProperty.Value = "";
                                    }
                                }
                                catch (Exception exp)
                                {
                                    m_objLogFile.LogError(CLASS_NAME, "SetContactProperties", "While adding custom property " + strName + " :: ", exp);
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    m_objLogFile.LogError(CLASS_NAME, "SetContactProperties", "While setting custom properties :: ", exp);
                }

                // Attachments are processed by index. The nIdx value is also passed as the
                // position for by-value attachments below.
                if (f_contactItem.Attachments != null && f_contactItem.Attachments.Count > 0)
                {
                    // objRDOAttachment is declared outside the loop and reset to null in the
                    // finally of each pass, so a contact photo, which never assigns it, does not
                    // trigger Save or a release on an attachment left over from the previous pass.
                    RDOAttachment objRDOAttachment = null;
                    for (int nIdx = 0; nIdx < f_contactItem.Attachments.Count; nIdx++)
                    {
                        try
                        {
                            TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)f_contactItem.Attachments[nIdx];

                            if (objAttachment != null)
                            {
                                // OLE objects go through the file path branch even when they are
                                // marked as embedded. Only embedded items that are not OLE objects
                                // reach the embedded branch.
                                if (objAttachment.IsEmbeded == false || objAttachment.IsOLEObject == true)
                                {
                                    string strFilepath = m_strTempFolderPath;
                                    string strFileName = string.Empty;
                                    // The temp file name is chosen in priority order: FileName,
                                    // then DisplayName, then "Sys_Recovered" plus the extension,
                                    // then plain "Sys_Recovered". For example, an attachment with
                                    // only the extension ".pdf" becomes "Sys_Recovered.pdf".
                                    if ((string.IsNullOrEmpty(objAttachment.FileName) == false))
                                        strFileName = objAttachment.FileName;
                                    else if ((string.IsNullOrEmpty(objAttachment.DisplayName) == false))
                                        strFileName =objAttachment.DisplayName;
                                    else if ((string.IsNullOrEmpty(objAttachment.Extension) == false))
                                        strFileName = "Sys_Recovered" + objAttachment.Extension;
                                    else
                                        strFileName = "Sys_Recovered";

                                    // The chosen name passes through removeInvalidChar before it
                                    // is joined to the temp folder path.
                                    strFileName = removeInvalidChar(strFileName);
                                    // All three branches build the same path, the temp folder, the
                                    // directory separator and the cleaned name, so the outcome
                                    // does not depend on which name source was used.
                                    if ((string.IsNullOrEmpty(objAttachment.FileName) == false))
                                        strFilepath = strFilepath + Path.DirectorySeparatorChar + strFileName;
                                    else if ((string.IsNullOrEmpty(objAttachment.DisplayName) == false))
                                        strFilepath = strFilepath + Path.DirectorySeparatorChar + strFileName;
                                    else
                                        strFilepath = strFilepath + Path.DirectorySeparatorChar + strFileName;

                                    Byte[] bAttachment = objAttachment.AsArray;
                                    try
                                    {
                                        // A failed write is logged but does not skip the
                                        // attachment. The code still goes on to add the picture or
                                        // attachment from strFilepath.
                                        File.WriteAllBytes(strFilepath, bAttachment);
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, "SetContactProperties", "Exception in write bytes", ex);
                                    }

                                    // An attachment flagged as the contact photo becomes the
                                    // contact's picture through AddPicture and is not added to the
                                    // attachment collection.
                                    if (objAttachment.AttachmentContactPhoto)
                                    {
                                        f_objRDOContact.AddPicture(strFilepath);
                                    }
                                    else
                                    {
                                        // A by-value attachment takes the loop index as its
                                        // position, and an OLE attachment takes its own Position.
                                        // Both pass the original FileName, not the cleaned temp
                                        // name, as the display name.
                                        if (objAttachment.IsOLEObject == false)
                                            objRDOAttachment = f_objRDOContact.Attachments.Add(strFilepath, rdoAttachmentType.olByValue, nIdx, objAttachment.FileName);
                                        else if (objAttachment.IsOLEObject == true)
                                            objRDOAttachment = f_objRDOContact.Attachments.Add(strFilepath, rdoAttachmentType.olOLE, objAttachment.Position, objAttachment.FileName);
                                    }

                                    // Save runs only when an attachment was actually created in
                                    // this pass. The picture path leaves objRDOAttachment null.
                                    if (objRDOAttachment != null)
                                        objRDOAttachment.Save();
                                }
                                else if (objAttachment.IsEmbeded == true)
                                {
                                    // The contact is passed as an object by ref, together with the
                                    // attachment variable, so that
                                    // MapToRDOEmbeddedAttachmentObject can build the embedded item
                                    // under this parent. Any attachment it assigns is released in
                                    // the finally below.
                                    object objParentItem = f_objRDOContact;
                                    MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.contactitem", ref objParentItem, ref objRDOAttachment, objAttachment);
                                    objParentItem = null;
                                }
                            }

                            objAttachment = null;
                        }
                        catch (Exception exp)
                        {
                            m_objLogFile.LogError(CLASS_NAME, "SetContactProperties", "While adding attachment :: ", exp);
                        }
                        finally
                        {
                            // The COM reference for each attachment is released in finally, so it
                            // is released whether the pass succeeded or threw. It is then cleared
                            // so that the next pass starts from null.
                            if (objRDOAttachment != null)
                            {
                                Marshal.ReleaseComObject(objRDOAttachment);
                                objRDOAttachment = null;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Reaching this catch means an uncaught failure stopped the copy part way through.
                // Fields set before the failing line remain on the target contact.
                m_objLogFile.LogError(CLASS_NAME, "SetContactProperties", exc);
            }
        }
        #endregion
    }
}
