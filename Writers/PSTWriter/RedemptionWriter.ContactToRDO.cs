/*
 * Copies one contact from the TORTEZA.SysMessagingItems model into an existing Redemption
 * RDOContactItem that the caller supplies. Attachments come first: each one is written to a
 * temporary file and then added in one of three ways: as the contact picture, as an embedded item
 * through MapToRDOEmbeddedAttachmentObject, or as a by-value file attachment. The temp file and
 * the COM wrappers are released after every attachment. The ordinary properties are then copied
 * one at a time, each only when the source holds a usable value, followed by a group of MAPI
 * properties written through set_Fields. No Save is called on the contact itself here, only on the
 * file attachments it creates.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Redemption;
using TORTEZA.SysMessagingItems;
using System.Windows.Forms;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// Fills rdoContObj in place from p_ContactItemObj and reports success as a bool instead of
        /// throwing. It returns false when either argument is null or when an exception escapes to
        /// the outer catch. In that case every property copied before the failure stays on
        /// rdoContObj, so the target can be left partly filled. The ref parameter is read and
        /// mutated but never reassigned. It returns true once the last guarded set_Fields group has
        /// been attempted, even if some of those writes failed silently.
        /// </summary>
        public bool ContactItemToRDOCont(ContactItem p_ContactItemObj, ref RDOContactItem rdoContObj)
        {
            // On null input nothing is touched and nothing is logged, so the caller gets the same
            // false as for a logged failure.
            if (p_ContactItemObj == null || rdoContObj == null) return false;
            try
            {
                // These locals live outside the attachment loop and are shared across iterations.
                // The finally block resets objAttach and objAttachs to null after each attachment,
                // while tempFile keeps its last path, which is why the deletion step checks
                // File.Exists first.
                RDOAttachment objAttach = null;
                RDOAttachments objAttachs = null;
                // Counts attachments that were hidden because their content ID is referenced by
                // the HTML body; it is compared with the total attachment count after the loop.
                int iCID = 0;
                string tempFile = string.Empty;
                // Boolean properties in this method are copied only when true. A false source
                // value leaves whatever the target already holds, except ReminderSet further down,
                // which is written both ways.
                if (p_ContactItemObj.AlternateRecipientAllowed)
                    rdoContObj.AlternateRecipientAllowed = p_ContactItemObj.AlternateRecipientAllowed;
                // A date equal to 1/1/4500 midnight is treated as no value and skipped. Every
                // DateTime property below uses the same sentinel, parsed again with DateTime.Parse
                // for each comparison. Any other date, DateTime.MinValue included, is copied as
                // is.
                if (p_ContactItemObj.Anniversary != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.Anniversary = p_ContactItemObj.Anniversary;
                // Strings follow one rule throughout: null and empty are skipped, and anything
                // else, even whitespace, is assigned.
                if (!string.IsNullOrEmpty(p_ContactItemObj.AssistantName))
                    rdoContObj.AssistantName = p_ContactItemObj.AssistantName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.AssistantTelephoneNumber))
                    rdoContObj.AssistantTelephoneNumber = p_ContactItemObj.AssistantTelephoneNumber;
                // With a null or empty attachment collection this whole block is skipped,
                // including the hidden-attachments property written after the loop.
                if (p_ContactItemObj.Attachments != null && p_ContactItemObj.Attachments.Count > 0)
                {
                    // The global:: qualified name pins the loop variable to the
                    // TORTEZA.SysMessagingItems Attachment type.
                    foreach (global::TORTEZA.SysMessagingItems.Attachment obj in p_ContactItemObj.Attachments)
                    {
                        // Each attachment has its own try/catch/finally, so a failure on one is
                        // logged and the loop moves on to the next. The cleanup in finally runs on
                        // every exit path, including the continue statements.
                        try
                        {
                            // An attachment that is neither embedded nor carries byte content is
                            // skipped. An embedded attachment passes this check even when AsArray
                            // is null. On a skip, finally still runs, but objAttach is null and
                            // the previous temp file is already gone, so nothing is released or
                            // deleted.
                            if (!obj.IsEmbeded && obj.AsArray == null)
                            { continue; }

                            // SaveAttachToFile receives the previous path and returns the path
                            // used for this attachment. That path feeds AddPicture or
                            // Attachments.Add and is deleted in finally once the iteration ends.
                            tempFile = SaveAttachToFile(tempFile, obj);

                            // A contact photo goes through AddPicture instead of the attachments
                            // collection. objAttach stays null on this path, so the Save below is
                            // skipped and the photo never adds to iCID.
                            if (obj.AttachmentContactPhoto)
                            {
                                rdoContObj.AddPicture(tempFile);
                            }
                            else
                            {
                                // An embedded attachment that carries an embedded message is
                                // handed to MapToRDOEmbeddedAttachmentObject, together with the
                                // lowercase source type name and the contact passed as object
                                // through item. objAttach goes by ref, so whatever the helper
                                // leaves in it is still released in finally. The continue skips
                                // the Save below, and embedded attachments never raise iCID.
                                if (obj.IsEmbeded && obj.EmbeddedMessage != null)
                                {
                                    string type = "torteza.sysmessagingitems.contactitem";
                                    object item = rdoContObj;
                                    MapToRDOEmbeddedAttachmentObject(type, ref item, ref objAttach, obj);                                    
                                    continue;
                                }
                                else
                                {
                                    // The attachments collection is fetched fresh for each file
                                    // attachment and released in finally, so no reference to it
                                    // outlives a single iteration.
                                    objAttachs = rdoContObj.Attachments;
                                    // Adds the temp file as a by-value attachment at obj.Position,
                                    // with obj.FileName as its display name. The temp file must
                                    // still exist at this call, which is why deletion waits for
                                    // finally.
                                    objAttach = objAttachs.Add(tempFile, rdoAttachmentType.olByValue, obj.Position, obj.FileName);
                                    // Only attachments with a content ID can become hidden inline
                                    // attachments and count toward iCID.
                                    if (!string.IsNullOrEmpty(obj.ContentID))
                                    {
                                        // Writes the content ID onto the attachment through an
                                        // integer property tag.
                                        objAttach.set_Fields(0x3712001E, obj.ContentID);
                                        // The attachment is hidden and counted when the contact
                                        // has no HTML body at all, or when that body contains the
                                        // content ID text. For example, ContentID "img1" with
                                        // HTMLBody "<img src=cid:img1>" gives IndexOf 13, not -1,
                                        // so the attachment is hidden. An empty HTMLBody returns
                                        // -1 for any non-empty ID, so the attachment stays
                                        // visible. The source HTMLBody is read here, so the order
                                        // in which the target body is set later does not matter.
                                        if (p_ContactItemObj.HTMLBody == null || (p_ContactItemObj.HTMLBody != null && p_ContactItemObj.HTMLBody.IndexOf(obj.ContentID) != -1))
                                        {
                                            objAttach.Hidden = true;
                                            iCID++;
                                        }
                                    }
                                }
                            }
                            // Only the file-attachment path reaches this point with objAttach set.
                            // The photo path leaves it null, and the embedded path has already
                            // continued past it.
                            if (objAttach != null)
                                objAttach.Save();
                        }
                        catch (Exception exa)
                        {
                            // Logs the message and stack trace and moves on; this attachment is
                            // lost, but the rest of the contact is still converted.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(exa.Message);
                            m_objLogFile.LogInformation(exa.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // The attachment wrapper is released before the collection it came
                            // from. Both are then nulled, so the next iteration starts with clean
                            // checks and a wrapper is never released twice.
                            if (objAttach != null) Marshal.ReleaseComObject(objAttach);
                            if (objAttachs != null) Marshal.ReleaseComObject(objAttachs);

                            objAttachs = null;
                            objAttach = null;
                            // Removes this attachment's temp file whether it was added, skipped or
                            // failed. File.Exists covers the case where tempFile still holds a
                            // path that was deleted earlier.
                            if (!string.IsNullOrEmpty(tempFile) && File.Exists(tempFile))
                                File.Delete(tempFile);
                        }
                    }
                    // The boolean named property is written only when every attachment was counted
                    // as hidden. For example, three file attachments whose content IDs all appear
                    // in the HTML give iCID 3 against Count 3, so the property is set. If one of
                    // the three is the photo, iCID is 2 and nothing is written. Skipped, failed
                    // and embedded attachments still count in Count. A failure here is logged and
                    // does not end the method.
                    try
                    {
                        if (iCID == p_ContactItemObj.Attachments.Count)
                            rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                    }
                    catch (Exception exa)
                    {
                        m_objLogFile.LogInformation(exa.Message);
                        m_objLogFile.LogInformation(exa.StackTrace);
                    }
                }
                if (p_ContactItemObj.AutoForwarded)
                    rdoContObj.AutoForwarded = p_ContactItemObj.AutoForwarded;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BCC))
                    rdoContObj.BCC = p_ContactItemObj.BCC;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BillingInformation))
                    rdoContObj.BillingInformation = p_ContactItemObj.BillingInformation;
                // Birthday uses the same sentinel date as Anniversary.
                if (p_ContactItemObj.Birthday != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.Birthday = p_ContactItemObj.Birthday;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Body))
                    rdoContObj.Body = p_ContactItemObj.Body;
                // BodyFormat is copied only for values 1 through 3; zero, negatives and larger
                // values leave the target's format unchanged.
                if (p_ContactItemObj.BodyFormat > 0 && p_ContactItemObj.BodyFormat < 4)
                    rdoContObj.BodyFormat = p_ContactItemObj.BodyFormat;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Business2TelephoneNumber))
                    rdoContObj.Business2TelephoneNumber = p_ContactItemObj.Business2TelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressCity))
                    rdoContObj.BusinessAddressCity = p_ContactItemObj.BusinessAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressCountry))
                    rdoContObj.BusinessAddressCountry = p_ContactItemObj.BusinessAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressPostalCode))
                    rdoContObj.BusinessAddressPostalCode = p_ContactItemObj.BusinessAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressPostOfficeBox))
                    rdoContObj.BusinessAddressPostOfficeBox = p_ContactItemObj.BusinessAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressState))
                    rdoContObj.BusinessAddressState = p_ContactItemObj.BusinessAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressStreet))
                    rdoContObj.BusinessAddressStreet = p_ContactItemObj.BusinessAddressStreet;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddress))
                    rdoContObj.BusinessAddress = p_ContactItemObj.BusinessAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessFaxNumber))
                    rdoContObj.BusinessFaxNumber = p_ContactItemObj.BusinessFaxNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessHomePage))
                    rdoContObj.BusinessHomePage = p_ContactItemObj.BusinessHomePage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessTelephoneNumber))
                    rdoContObj.BusinessTelephoneNumber = p_ContactItemObj.BusinessTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CallbackTelephoneNumber))
                    rdoContObj.CallbackTelephoneNumber = p_ContactItemObj.CallbackTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CarTelephoneNumber))
                    rdoContObj.CarTelephoneNumber = p_ContactItemObj.CarTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Categories))
                    rdoContObj.Categories = p_ContactItemObj.Categories;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CC))
                    rdoContObj.CC = p_ContactItemObj.CC;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Children))
                    rdoContObj.Children = p_ContactItemObj.Children;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Companies))
                    rdoContObj.Companies = p_ContactItemObj.Companies;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CompanyMainTelephoneNumber))
                    rdoContObj.CompanyMainTelephoneNumber = p_ContactItemObj.CompanyMainTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CompanyName))
                    rdoContObj.CompanyName = p_ContactItemObj.CompanyName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ComputerNetworkName))
                    rdoContObj.ComputerNetworkName = p_ContactItemObj.ComputerNetworkName;
                // Contacts is written to a named property addressed by its schema name rather than
                // to a typed property. This write is outside any inner try, so a failure here ends
                // the method with false.
                if (!string.IsNullOrEmpty(p_ContactItemObj.Contacts))
                    rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", p_ContactItemObj.Contacts);
                if (!string.IsNullOrEmpty(p_ContactItemObj.ContactAccount))
                    rdoContObj.ContactAccount = p_ContactItemObj.ContactAccount;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ConversationTopic))
                    rdoContObj.ConversationTopic = p_ContactItemObj.ConversationTopic;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CustomerID))
                    rdoContObj.CustomerID = p_ContactItemObj.CustomerID;
                // ContactItemData is read as a comma-separated list of integers and stored as an
                // object array of boxed longs in a named property. For example, "4,9" splits into
                // "4" and "9" and becomes { 4L, 9L }. Split always returns at least one element,
                // so the Length check passes for any non-empty string. An entry that is not a
                // number, such as the empty piece in "4,,9", makes long.Parse throw, and the outer
                // catch returns false with every later field unset.
                if (!string.IsNullOrEmpty(p_ContactItemObj.ContactItemData))
                {
                    string[] arrColorCategories = p_ContactItemObj.ContactItemData.Split(',');
                    if (arrColorCategories.Length > 0)
                    {
                        int size = arrColorCategories.Length;
                        // The array is sized to the split count and filled in order through the
                        // running index i.
                        object[] arrCatCol = new object[size];
                        int i = 0;
                        foreach (string strCatCol in arrColorCategories)
                        {
                            arrCatCol[i++] = long.Parse(strCatCol);
                        }
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80071003", arrCatCol);
                    }
                }

                // DeferredDeliveryTime follows the same sentinel rule, as do ExpiryTime,
                // FlagDueBy, ReceivedTime, ReminderTime and SentOn below.
                if (p_ContactItemObj.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.DeferredDeliveryTime = p_ContactItemObj.DeferredDeliveryTime;
                if (p_ContactItemObj.DeleteAfterSubmit)
                    rdoContObj.DeleteAfterSubmit = p_ContactItemObj.DeleteAfterSubmit;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Department))
                    rdoContObj.Department = p_ContactItemObj.Department;
                if (p_ContactItemObj.DownloadPictures)
                    rdoContObj.DownloadPictures = p_ContactItemObj.DownloadPictures;
                // The three e-mail slots are copied field by field, so an address can be set
                // without its type, display name or entry ID.
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1Address))
                    rdoContObj.Email1Address = p_ContactItemObj.Email1Address;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1AddressType))
                    rdoContObj.Email1AddressType = p_ContactItemObj.Email1AddressType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1DisplayName))
                    rdoContObj.Email1DisplayName = p_ContactItemObj.Email1DisplayName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1EntryID))
                    rdoContObj.Email1EntryID = p_ContactItemObj.Email1EntryID;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2Address))
                    rdoContObj.Email2Address = p_ContactItemObj.Email2Address;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2AddressType))
                    rdoContObj.Email2AddressType = p_ContactItemObj.Email2AddressType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2DisplayName))
                    rdoContObj.Email2DisplayName = p_ContactItemObj.Email2DisplayName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2EntryID))
                    rdoContObj.Email2EntryID = p_ContactItemObj.Email2EntryID;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3Address))
                    rdoContObj.Email3Address = p_ContactItemObj.Email3Address;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3AddressType))
                    rdoContObj.Email3AddressType = p_ContactItemObj.Email3AddressType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3DisplayName))
                    rdoContObj.Email3DisplayName = p_ContactItemObj.Email3DisplayName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3EntryID))
                    rdoContObj.Email3EntryID = p_ContactItemObj.Email3EntryID;
                if (p_ContactItemObj.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.ExpiryTime = p_ContactItemObj.ExpiryTime;

                if (!string.IsNullOrEmpty(p_ContactItemObj.FileAs))
                    rdoContObj.FileAs = p_ContactItemObj.FileAs;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FirstName))
                    rdoContObj.FirstName = p_ContactItemObj.FirstName;
                if (p_ContactItemObj.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.FlagDueBy = p_ContactItemObj.FlagDueBy;
                // FlagIcon is copied only for 1 through 6 and FlagStatus only when positive; zero
                // leaves the target unchanged for both.
                if (p_ContactItemObj.FlagIcon > 0 && p_ContactItemObj.FlagIcon <= 6)
                    rdoContObj.FlagIcon = p_ContactItemObj.FlagIcon;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FlagRequest))
                    rdoContObj.FlagRequest = p_ContactItemObj.FlagRequest;
                if (p_ContactItemObj.FlagStatus > 0)
                    rdoContObj.FlagStatus = p_ContactItemObj.FlagStatus;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FTPSite))
                    rdoContObj.FTPSite = p_ContactItemObj.FTPSite;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FullName))
                    rdoContObj.FullName = p_ContactItemObj.FullName;
                // Gender is cast to rdoGender only for 1 or 2; 0 and anything outside that range
                // are not written.
                if (p_ContactItemObj.Gender > 0 && p_ContactItemObj.Gender < 3)
                    rdoContObj.Gender = (rdoGender)p_ContactItemObj.Gender;
                if (!string.IsNullOrEmpty(p_ContactItemObj.GovernmentIDNumber))
                    rdoContObj.GovernmentIDNumber = p_ContactItemObj.GovernmentIDNumber;
                if (p_ContactItemObj.HidePaperClip)
                    rdoContObj.HidePaperClip = p_ContactItemObj.HidePaperClip;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Hobby))
                    rdoContObj.Hobby = p_ContactItemObj.Hobby;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Home2TelephoneNumber))
                    rdoContObj.Home2TelephoneNumber = p_ContactItemObj.Home2TelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCity))
                    rdoContObj.HomeAddressCity = p_ContactItemObj.HomeAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCountry))
                    rdoContObj.HomeAddressCountry = p_ContactItemObj.HomeAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressPostalCode))
                    rdoContObj.HomeAddressPostalCode = p_ContactItemObj.HomeAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressPostOfficeBox))
                    rdoContObj.HomeAddressPostOfficeBox = p_ContactItemObj.HomeAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressState))
                    rdoContObj.HomeAddressState = p_ContactItemObj.HomeAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressStreet))
                    rdoContObj.HomeAddressStreet = p_ContactItemObj.HomeAddressStreet;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddress))
                    rdoContObj.HomeAddress = p_ContactItemObj.HomeAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeFaxNumber))
                    rdoContObj.HomeFaxNumber = p_ContactItemObj.HomeFaxNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeTelephoneNumber))
                    rdoContObj.HomeTelephoneNumber = p_ContactItemObj.HomeTelephoneNumber;
                // The attachment loop already used the source HTMLBody, so assigning it to the
                // target here does not affect which attachments were hidden.
                if (!string.IsNullOrEmpty(p_ContactItemObj.HTMLBody))
                    rdoContObj.HTMLBody = p_ContactItemObj.HTMLBody;
                if (!string.IsNullOrEmpty(p_ContactItemObj.IMAddress))
                    rdoContObj.IMAddress = p_ContactItemObj.IMAddress;
                // Importance accepts 0 through 2, so unlike most numeric fields here a zero is
                // copied.
                if (p_ContactItemObj.Importance >= 0 && p_ContactItemObj.Importance <= 2)
                    rdoContObj.Importance = p_ContactItemObj.Importance;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Initials))
                    rdoContObj.Initials = p_ContactItemObj.Initials;
                // InternetCodepage is written only when positive.
                if (p_ContactItemObj.InternetCodepage > 0)
                    rdoContObj.InternetCodepage = p_ContactItemObj.InternetCodepage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.InternetFreeBusyAddress))
                    rdoContObj.InternetFreeBusyAddress = p_ContactItemObj.InternetFreeBusyAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ISDNNumber))
                    rdoContObj.ISDNNumber = p_ContactItemObj.ISDNNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.JobTitle))
                    rdoContObj.JobTitle = p_ContactItemObj.JobTitle;
                if (p_ContactItemObj.Journal)
                    rdoContObj.Journal = p_ContactItemObj.Journal;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Language))
                    rdoContObj.Language = p_ContactItemObj.Language;

                if (!string.IsNullOrEmpty(p_ContactItemObj.LastName))
                    rdoContObj.LastName = p_ContactItemObj.LastName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressCity))
                    rdoContObj.MailingAddressCity = p_ContactItemObj.MailingAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressCountry))
                    rdoContObj.MailingAddressCountry = p_ContactItemObj.MailingAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressPostalCode))
                    rdoContObj.MailingAddressPostalCode = p_ContactItemObj.MailingAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressPostOfficeBox))
                    rdoContObj.MailingAddressPostOfficeBox = p_ContactItemObj.MailingAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressState))
                    rdoContObj.MailingAddressState = p_ContactItemObj.MailingAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressStreet))
                    rdoContObj.MailingAddressStreet = p_ContactItemObj.MailingAddressStreet;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddress))
                    rdoContObj.MailingAddress = p_ContactItemObj.MailingAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ManagerName))
                    rdoContObj.ManagerName = p_ContactItemObj.ManagerName;
                // MessageClass is forced to "IPM.Contact" unless the source holds exactly that
                // string. The comparison is case-sensitive, so "ipm.contact" or a derived class
                // such as "IPM.Contact.Custom" is replaced, and null or empty also ends up as
                // "IPM.Contact". Either way the target always gets a message class.
                if (!string.IsNullOrEmpty(p_ContactItemObj.MessageClass) && p_ContactItemObj.MessageClass == "IPM.Contact")
                    rdoContObj.MessageClass = p_ContactItemObj.MessageClass;
                else
                    rdoContObj.MessageClass = "IPM.Contact";
                if (!string.IsNullOrEmpty(p_ContactItemObj.MiddleName))
                    rdoContObj.MiddleName = p_ContactItemObj.MiddleName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Mileage))
                    rdoContObj.Mileage = p_ContactItemObj.Mileage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MobileTelephoneNumber))
                    rdoContObj.MobileTelephoneNumber = p_ContactItemObj.MobileTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.NetMeetingAlias))
                    rdoContObj.NetMeetingAlias = p_ContactItemObj.NetMeetingAlias;
                if (!string.IsNullOrEmpty(p_ContactItemObj.NetMeetingServer))
                    rdoContObj.NetMeetingServer = p_ContactItemObj.NetMeetingServer;
                if (!string.IsNullOrEmpty(p_ContactItemObj.NickName))
                    rdoContObj.NickName = p_ContactItemObj.NickName;
                if (p_ContactItemObj.NoAging)
                    rdoContObj.NoAging = p_ContactItemObj.NoAging;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OfficeLocation))
                    rdoContObj.OfficeLocation = p_ContactItemObj.OfficeLocation;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OrganizationalIDNumber))
                    rdoContObj.OrganizationalIDNumber = p_ContactItemObj.OrganizationalIDNumber;
                if (p_ContactItemObj.OriginatorDeliveryReportRequested)
                    rdoContObj.OriginatorDeliveryReportRequested = p_ContactItemObj.OriginatorDeliveryReportRequested;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCity))
                    rdoContObj.OtherAddressCity = p_ContactItemObj.OtherAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCountry))
                    rdoContObj.OtherAddressCountry = p_ContactItemObj.OtherAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressPostalCode))
                    rdoContObj.OtherAddressPostalCode = p_ContactItemObj.OtherAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressPostOfficeBox))
                    rdoContObj.OtherAddressPostOfficeBox = p_ContactItemObj.OtherAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressState))
                    rdoContObj.OtherAddressState = p_ContactItemObj.OtherAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressStreet))
                    rdoContObj.OtherAddressStreet = p_ContactItemObj.OtherAddressStreet;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddress))
                    rdoContObj.OtherAddress = p_ContactItemObj.OtherAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherFaxNumber))
                    rdoContObj.OtherFaxNumber = p_ContactItemObj.OtherFaxNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherTelephoneNumber))
                    rdoContObj.OtherTelephoneNumber = p_ContactItemObj.OtherTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.PagerNumber))
                    rdoContObj.PagerNumber = p_ContactItemObj.PagerNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.PersonalHomePage))
                    rdoContObj.PersonalHomePage = p_ContactItemObj.PersonalHomePage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.PrimaryTelephoneNumber))
                    rdoContObj.PrimaryTelephoneNumber = p_ContactItemObj.PrimaryTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Profession))
                    rdoContObj.Profession = p_ContactItemObj.Profession;
                if (!string.IsNullOrEmpty(p_ContactItemObj.RadioTelephoneNumber))
                    rdoContObj.RadioTelephoneNumber = p_ContactItemObj.RadioTelephoneNumber;
                if (p_ContactItemObj.ReadReceiptRequested)
                    rdoContObj.ReadReceiptRequested = p_ContactItemObj.ReadReceiptRequested;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ReceivedByName))
                    rdoContObj.ReceivedByName = p_ContactItemObj.ReceivedByName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ReceivedOnBehalfOfName))
                    rdoContObj.ReceivedOnBehalfOfName = p_ContactItemObj.ReceivedOnBehalfOfName;
                if (p_ContactItemObj.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.ReceivedTime = p_ContactItemObj.ReceivedTime;
                if (p_ContactItemObj.RecipientReassignmentProhibited)
                    rdoContObj.RecipientReassignmentProhibited = p_ContactItemObj.RecipientReassignmentProhibited;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ReferredBy))
                    rdoContObj.ReferredBy = p_ContactItemObj.ReferredBy;
                if (p_ContactItemObj.ReminderOverrideDefault)
                    rdoContObj.ReminderOverrideDefault = p_ContactItemObj.ReminderOverrideDefault;
                if (p_ContactItemObj.ReminderPlaySound)
                    rdoContObj.ReminderPlaySound = p_ContactItemObj.ReminderPlaySound;
                // ReminderSet is the one boolean written both ways, so a true value already on the
                // target is cleared when the source is false.
                if (p_ContactItemObj.ReminderSet)
                    rdoContObj.ReminderSet = true;
                else
                    rdoContObj.ReminderSet = false;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ReminderSoundFile))
                    rdoContObj.ReminderSoundFile = p_ContactItemObj.ReminderSoundFile;
                if (p_ContactItemObj.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.ReminderTime = p_ContactItemObj.ReminderTime;
                if (!string.IsNullOrEmpty(p_ContactItemObj.RTFBody))
                    rdoContObj.RTFBody = p_ContactItemObj.RTFBody;
                // SelectedMailingAddress is cast to rdoMailingAddress only for 1 through 3.
                if (p_ContactItemObj.SelectedMailingAddress > 0 && p_ContactItemObj.SelectedMailingAddress < 4)
                    rdoContObj.SelectedMailingAddress = (rdoMailingAddress)p_ContactItemObj.SelectedMailingAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderEmailAddress))
                    rdoContObj.SenderEmailAddress = p_ContactItemObj.SenderEmailAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderEmailType))
                    rdoContObj.SenderEmailType = p_ContactItemObj.SenderEmailType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderEntryID))
                    rdoContObj.SenderEntryID = p_ContactItemObj.SenderEntryID;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderName))
                    rdoContObj.SenderName = p_ContactItemObj.SenderName;
                // Sensitivity accepts 0 through 3, zero included.
                if (p_ContactItemObj.Sensitivity >= 0 && p_ContactItemObj.Sensitivity < 4)
                    rdoContObj.Sensitivity = p_ContactItemObj.Sensitivity;
                if (p_ContactItemObj.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoContObj.SentOn = p_ContactItemObj.SentOn;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfEmailAddress))
                    rdoContObj.SentOnBehalfOfEmailAddress = p_ContactItemObj.SentOnBehalfOfEmailAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfEmailType))
                    rdoContObj.SentOnBehalfOfEmailType = p_ContactItemObj.SentOnBehalfOfEmailType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfEntryID))
                    rdoContObj.SentOnBehalfOfEntryID = p_ContactItemObj.SentOnBehalfOfEntryID;
                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfName))
                    rdoContObj.SentOnBehalfOfName = p_ContactItemObj.SentOnBehalfOfName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Spouse))
                    rdoContObj.Spouse = p_ContactItemObj.Spouse;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Subject))
                    rdoContObj.Subject = p_ContactItemObj.Subject;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Suffix))
                    rdoContObj.Suffix = p_ContactItemObj.Suffix;
                if (!string.IsNullOrEmpty(p_ContactItemObj.TelexNumber))
                    rdoContObj.TelexNumber = p_ContactItemObj.TelexNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Title))
                    rdoContObj.Title = p_ContactItemObj.Title;
                if (!string.IsNullOrEmpty(p_ContactItemObj.To))
                    rdoContObj.To = p_ContactItemObj.To;
                if (!string.IsNullOrEmpty(p_ContactItemObj.TTYTDDTelephoneNumber))
                    rdoContObj.TTYTDDTelephoneNumber = p_ContactItemObj.TTYTDDTelephoneNumber;
                if (p_ContactItemObj.UnRead)
                    rdoContObj.UnRead = p_ContactItemObj.UnRead;
                if (!string.IsNullOrEmpty(p_ContactItemObj.User1))
                    rdoContObj.User1 = p_ContactItemObj.User1;
                if (!string.IsNullOrEmpty(p_ContactItemObj.User2))
                    rdoContObj.User2 = p_ContactItemObj.User2;
                if (!string.IsNullOrEmpty(p_ContactItemObj.User3))
                    rdoContObj.User3 = p_ContactItemObj.User3;
                if (!string.IsNullOrEmpty(p_ContactItemObj.User4))
                    rdoContObj.User4 = p_ContactItemObj.User4;
                if (!string.IsNullOrEmpty(p_ContactItemObj.UserCertificate))
                    rdoContObj.UserCertificate = p_ContactItemObj.UserCertificate;
                if (!string.IsNullOrEmpty(p_ContactItemObj.VotingOptions))
                    rdoContObj.VotingOptions = p_ContactItemObj.VotingOptions;
                if (!string.IsNullOrEmpty(p_ContactItemObj.VotingResponse))
                    rdoContObj.VotingResponse = p_ContactItemObj.VotingResponse;
                if (!string.IsNullOrEmpty(p_ContactItemObj.WebPage))
                    rdoContObj.WebPage = p_ContactItemObj.WebPage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.YomiCompanyName))
                    rdoContObj.YomiCompanyName = p_ContactItemObj.YomiCompanyName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.YomiFirstName))
                    rdoContObj.YomiFirstName = p_ContactItemObj.YomiFirstName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.YomiLastName))
                    rdoContObj.YomiLastName = p_ContactItemObj.YomiLastName;
                // Flags is written on every call, with no value check, through an integer property
                // tag, and is cast to long before boxing. Like the typed properties above, it sits
                // outside the inner try blocks, so a failure here returns false.
                rdoContObj.set_Fields(0x0E070003, (long)p_ContactItemObj.Flags);
                // From here on each property sits in its own try with an empty catch. A failure is
                // neither logged nor fatal, and the remaining writes are still attempted.
                try
                {
                    // ReplyRequested and ResponseRequested are written only when true, and their
                    // tags are passed as hex strings rather than as integers.
                    if (p_ContactItemObj.ReplyRequested)
                        rdoContObj.set_Fields("0x0C17000B", p_ContactItemObj.ReplyRequested);
                }
                catch (Exception exa) { }
                try
                {
                    if (p_ContactItemObj.ResponseRequested)
                        rdoContObj.set_Fields("0x0063000B", p_ContactItemObj.ResponseRequested);
                }
                catch (Exception exa) { }
                try
                {
                    // ReminderMinutesBeforeStart is written only when positive, cast to int.
                    if (p_ContactItemObj.ReminderMinutesBeforeStart > 0)
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85010003", (int)p_ContactItemObj.ReminderMinutesBeforeStart);
                }
                catch (Exception exa) { }
                try
                {
                    // TaskMode is compared with 0L and cast to int before the write, so zero and
                    // negative values are skipped.
                    if (p_ContactItemObj.TaskMode > 0L)
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85180003", (int)p_ContactItemObj.TaskMode);
                }
                catch (Exception exa) { }
                try
                {
                    // For each of email address, address type and display name, the fax slots are
                    // written in the order 2, 3, 1. Each write goes to its own property name, so
                    // that order does not change the result.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax2EmailAddress))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80C3001F", p_ContactItemObj.Fax2EmailAddress);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax3EmailAddress))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80D3001F", p_ContactItemObj.Fax3EmailAddress);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax1EmailAddress))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80B3001F", p_ContactItemObj.Fax1EmailAddress);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax2AddrType))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80C2001F", p_ContactItemObj.Fax2AddrType);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax3AddrType))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80D2001F", p_ContactItemObj.Fax3AddrType);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax1AddrType))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80B2001F", p_ContactItemObj.Fax1AddrType);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax2OriginalDisplayName))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80C4001F", p_ContactItemObj.Fax2OriginalDisplayName);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax3OriginalDisplayName))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80D4001F", p_ContactItemObj.Fax3OriginalDisplayName);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax1OriginalDisplayName))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80B4001F", p_ContactItemObj.Fax1OriginalDisplayName);
                }
                catch (Exception exa) { }
                try
                {
                    // ReferredBy2 goes to a named property separate from the typed ReferredBy
                    // copied earlier.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.ReferredBy2))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/800E001F", p_ContactItemObj.ReferredBy2);
                }
                catch (Exception exa) { }
                try
                {
                    // The work, home and other country codes, and the generic address country
                    // code, each go to their own named property and are skipped when null or
                    // empty.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.WorkAddressCountryCode))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DB001F", p_ContactItemObj.WorkAddressCountryCode);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCountryCode))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DA001F", p_ContactItemObj.HomeAddressCountryCode);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCountryCode))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DC001F", p_ContactItemObj.OtherAddressCountryCode);
                }
                catch (Exception exa) { }
                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.AddressCountryCode))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DD001F", p_ContactItemObj.AddressCountryCode);
                }
                catch (Exception exa) { }
                try
                {
                    // Location uses a hex-string tag, like ReplyRequested.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Location))
                        rdoContObj.set_Fields("0x3A0D001F", p_ContactItemObj.Location);
                }
                catch (Exception exa) { }
                try
                {
                    // ContactCharSet is written only when positive, cast to int.
                    if (p_ContactItemObj.ContactCharSet > 0L)
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80230003", (int)p_ContactItemObj.ContactCharSet);
                }
                catch (Exception exa) { }
                try
                {
                    // ConfDefServerIndex is written when zero or greater, so index 0 is stored;
                    // only negative values are skipped.
                    if (p_ContactItemObj.ConfDefServerIndex >= 0L)
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80570003", (int)p_ContactItemObj.ConfDefServerIndex);
                }
                catch (Exception exa) { }
                try
                {
                    // ConfServerNames is passed as a single string.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.ConfServerNames))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8056101F", p_ContactItemObj.ConfServerNames);
                }
                catch (Exception exa) { }
                try
                {
                    // Writes Contacts to the same name with the same value as the earlier write.
                    // Reaching this point means that earlier write succeeded, so this call stores
                    // the value again, and any error it raises is swallowed.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Contacts))
                        rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", p_ContactItemObj.Contacts);
                }
                catch (Exception exa) { }
                // Reached only when nothing escaped to the outer catch; silent failures in the
                // guarded writes above do not change the result.
                return true;
            }
            catch (Exception exa)
            {
                // Any unguarded failure, such as a bad ContactItemData entry, a rejected property
                // assignment or the Flags write, is logged with its stack trace and reported as
                // false, leaving rdoContObj partly filled.
                m_objLogFile.LogInformation(exa.Message);
                m_objLogFile.LogInformation(exa.StackTrace);
                return false;
            }
        }
    }
}
