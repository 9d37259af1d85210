/*
 * Copies the fields of a TaskItem onto a Redemption RDOTaskItem that the caller supplies, and adds
 * the task's attachments to it. Attachments come first: file attachments are written to disk and
 * added by value, and embedded messages are handed to MapToRDOEmbeddedAttachmentObject. After
 * that, each scalar field is copied only when it holds a usable value, so the target's own
 * defaults stay in place for unset fields. Named MAPI properties are then written, each in its own
 * guard. The method never saves rdoTaskObj, so saving it stays with the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TORTEZA.SysMessagingItems;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Redemption;
using Logger;


namespace PSTWriter
{
    public partial class RedemptionWriter: PSTWriter
    {

        /// <summary>
        /// Returns true when the mapping ran to the end, and false when an exception escaped the
        /// per-step guards; the exception is logged first. The ref parameter is never reassigned
        /// here, so the caller's object is only modified in place, never replaced. A false result
        /// can leave rdoTaskObj partly filled, because every property set before the failure stays
        /// applied.
        /// </summary>
        public bool TaskItemToRDOTask(TaskItem taskItem, ref RDOTaskItem rdoTaskObj)
        {
            // The outer catch sees failures from the plain property assignments and from the
            // unguarded Flags write below. Attachment and named-property failures are caught
            // closer to where they happen.
            try
            {
                if (taskItem.ActualWork > 0)
                    rdoTaskObj.ActualWork = taskItem.ActualWork;
                if (taskItem.AlternateRecipientAllowed == true)
                    rdoTaskObj.AlternateRecipientAllowed = taskItem.AlternateRecipientAllowed;
                if (taskItem.Attachments != null && taskItem.Attachments.Count > 0)
                {
                    // These locals are declared outside the loop so the finally block can release
                    // whatever the current iteration created, including an attachment object set
                    // through ref by the embedded-message helper.
                    RDOAttachment rdoAttachmentObj = null;
                    RDOAttachments rdoAttachments = null;
                    // Counts attachments marked Hidden. It is compared after the loop against the
                    // full attachment count, which also includes skipped and embedded entries.
                    int hiddenAttachmentCnt = 0;
                    // Each save call receives the path from the previous iteration and overwrites
                    // it with the new one.
                    string attachSavePath = string.Empty;
                    foreach (Attachment attachment in taskItem.Attachments)
                    {
                        try
                        { 
                        // A non-embedded attachment with no byte array has nothing to write, so it
                        // is skipped. The finally block still runs, but both COM references are
                        // null at that point.
                        if (attachment.IsEmbeded == false && attachment.AsArray == null)
                            continue;
                        // An attachment flagged as embedded but with a null EmbeddedMessage does
                        // not take this branch. It falls through to the file-save path below.
                        if (attachment.IsEmbeded == true && attachment.EmbeddedMessage != null)
                        {
                            string messageType = "torteza.sysmessagingitems.task";
                            // The task is passed as an object through a ref parameter because the
                            // helper takes a generic item. The helper receives the same RDO object
                            // that the caller gave to this method.
                            object item = rdoTaskObj;
                            this.MapToRDOEmbeddedAttachmentObject(messageType, ref item, ref rdoAttachmentObj, attachment);
                            continue;
                        }
                        attachSavePath = this.SaveAttachToFile(attachSavePath, attachment);
                        // The Attachments collection is fetched again on every iteration, and the
                        // finally block releases it on every iteration, so one RCW is created and
                        // freed per attachment.
                        rdoAttachments = rdoTaskObj.Attachments;
                        // The attachment is added by value from the saved file, at the source's
                        // Position and with its original FileName as the display name.
                        rdoAttachmentObj = rdoAttachments.Add(attachSavePath, rdoAttachmentType.olByValue, attachment.Position, attachment.FileName);
                        
                        if (!String.IsNullOrEmpty(attachment.ContentID))
                        {
                            rdoAttachmentObj.set_Fields(0x3712001E, attachment.ContentID);
                            // An attachment with a content ID is hidden when the task has no HTML
                            // body, or when the HTML body contains that ID. For example, ContentID
                            // "img1" with an HTMLBody containing "cid:img1" becomes hidden. The
                            // match is an ordinal substring search, so it is case-sensitive.
                            if (taskItem.HTMLBody == null || (taskItem.HTMLBody != null && !(taskItem.HTMLBody.IndexOf(attachment.ContentID) == -1)))
                            {
                                rdoAttachmentObj.Hidden = true;
                                hiddenAttachmentCnt++;
                            }
                        }
                        // Each attachment is saved on its own so it persists before its COM
                        // reference is released in finally.
                        rdoAttachmentObj.Save();
                        }
                        catch(Exception ex)
                        {
                            // A failure is logged and the loop moves to the next attachment, so
                            // one bad attachment does not abort the task.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(ex.Message);
                            m_objLogFile.LogInformation(ex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // Releasing here covers the success path, the skip path and the
                            // exception path alike. Nulling afterwards stops the next iteration
                            // from releasing an object that was already freed.
                            if (rdoAttachmentObj != null)
                                Marshal.ReleaseComObject(rdoAttachmentObj);
                            if (rdoAttachments != null)
                                Marshal.ReleaseComObject(rdoAttachments);

                            rdoAttachments = null;
                            rdoAttachmentObj = null;
                        }
                    }
                    try
                    {
                        // The property is written only when every entry in the collection ended up
                        // hidden. For example, with 3 attachments of which 2 were hidden, nothing
                        // is written. Any failure of this write is swallowed.
                        if (hiddenAttachmentCnt == taskItem.Attachments.Count)
                            rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                    }
                    catch (Exception) { } 
                }
                // From here on, a boolean field is copied only when it is true, so a false source
                // leaves the RDO default unchanged.
                if (taskItem.AutoForwarded == true)
                    rdoTaskObj.AutoForwarded = taskItem.AutoForwarded;
                if (!string.IsNullOrEmpty(taskItem.BCC))
                    rdoTaskObj.BCC = taskItem.BCC;
                if (!string.IsNullOrEmpty(taskItem.BillingInformation))
                    rdoTaskObj.BillingInformation = taskItem.BillingInformation;
                if (!string.IsNullOrEmpty(taskItem.Body))
                    rdoTaskObj.Body = taskItem.Body;
                // Only BodyFormat values 1 to 3 are copied. Zero and anything above 3 leave the
                // target format untouched.
                if (taskItem.BodyFormat > 0 && taskItem.BodyFormat < 4)
                    rdoTaskObj.BodyFormat = taskItem.BodyFormat;
                if (!string.IsNullOrEmpty(taskItem.CardData))
                    rdoTaskObj.CardData = taskItem.CardData;
                if (!string.IsNullOrEmpty(taskItem.Categories))
                    rdoTaskObj.Categories = taskItem.Categories;
                if (!string.IsNullOrEmpty(taskItem.CC))
                    rdoTaskObj.CC = taskItem.CC;
                if (!string.IsNullOrEmpty(taskItem.Companies))
                    rdoTaskObj.Companies = taskItem.Companies;
                if (taskItem.Complete == true)
                    rdoTaskObj.Complete = taskItem.Complete;
                if (!string.IsNullOrEmpty(taskItem.ConversationTopic))
                    rdoTaskObj.ConversationTopic = taskItem.ConversationTopic;
                // A date equal to 1/1/4500 midnight is treated as "no value" and is not copied.
                // The same sentinel check is used for every date field below.
                if (taskItem.DateCompleted != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.DateCompleted = taskItem.DateCompleted;
                if (taskItem.DeferredDeliveryTime != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.DeferredDeliveryTime = taskItem.DeferredDeliveryTime;
                if (taskItem.DeleteAfterSubmit == true)
                    rdoTaskObj.DeleteAfterSubmit = taskItem.DeleteAfterSubmit;
                if (taskItem.DownloadPictures == true)
                    rdoTaskObj.DownloadPictures = taskItem.DownloadPictures;
                if (taskItem.ExpiryTime != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.ExpiryTime = taskItem.ExpiryTime;
                if (taskItem.FlagDueBy != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.FlagDueBy = taskItem.FlagDueBy;
                // FlagIcon is copied only for values 1 to 6. Zero or any value outside that range
                // is ignored.
                if (taskItem.FlagIcon > 0 && taskItem.FlagIcon <= 6)
                    rdoTaskObj.FlagIcon = taskItem.FlagIcon;
                if (!string.IsNullOrEmpty(taskItem.FlagRequest))
                    rdoTaskObj.FlagRequest = taskItem.FlagRequest;
                if (taskItem.FlagStatus > 0)
                    rdoTaskObj.FlagStatus = taskItem.FlagStatus;
                if (taskItem.HidePaperClip == true)
                    rdoTaskObj.HidePaperClip = taskItem.HidePaperClip;
                // HTMLBody is assigned after Body and BodyFormat, and RTFBody is assigned further
                // down. When the source has several bodies, all of them are written in this fixed
                // order.
                if (!string.IsNullOrEmpty(taskItem.HTMLBody))
                    rdoTaskObj.HTMLBody = taskItem.HTMLBody;
                // Importance 0 to 2 is copied, including 0. This differs from most numeric fields
                // here, which require a value above zero.
                if (taskItem.Importance >= 0 && taskItem.Importance <= 2)
                    rdoTaskObj.Importance = taskItem.Importance;
                if (taskItem.InternetCodepage > 0)
                    rdoTaskObj.InternetCodepage = taskItem.InternetCodepage;
                // The result is always "IPM.Task". A source class such as "IPM.Task.Custom" or an
                // empty one is replaced rather than kept.
                if (!string.IsNullOrEmpty(taskItem.MessageClass) && "IPM.Task" == taskItem.MessageClass)
                    rdoTaskObj.MessageClass = taskItem.MessageClass;
                else
                    rdoTaskObj.MessageClass = "IPM.Task";
                if (!string.IsNullOrEmpty(taskItem.Mileage))
                    rdoTaskObj.Mileage = taskItem.Mileage;
                if (taskItem.NoAging == true)
                    rdoTaskObj.NoAging = taskItem.NoAging;
                if (taskItem.Ordinal > 0)
                    rdoTaskObj.Ordinal = taskItem.Ordinal;
                if (taskItem.OriginatorDeliveryReportRequested == true)
                    rdoTaskObj.OriginatorDeliveryReportRequested = taskItem.OriginatorDeliveryReportRequested;
                if (!string.IsNullOrEmpty(taskItem.Owner))
                    rdoTaskObj.Owner = taskItem.Owner;
                // PercentComplete is copied only when it is in the range 1 to 100, so a source
                // value of 0 leaves the target's value as it was.
                if (taskItem.PercentComplete > 0 && taskItem.PercentComplete <= 100)
                    rdoTaskObj.PercentComplete = taskItem.PercentComplete;
                if (taskItem.ReadReceiptRequested == true)
                    rdoTaskObj.ReadReceiptRequested = taskItem.ReadReceiptRequested;
                if (!string.IsNullOrEmpty(taskItem.ReceivedByName))
                    rdoTaskObj.ReceivedByName = taskItem.ReceivedByName;
                if (!string.IsNullOrEmpty(taskItem.ReceivedOnBehalfOfEntryID))
                    rdoTaskObj.ReceivedOnBehalfOfEntryID = taskItem.ReceivedOnBehalfOfEntryID;
                if (!string.IsNullOrEmpty(taskItem.ReceivedOnBehalfOfName))
                    rdoTaskObj.ReceivedOnBehalfOfName = taskItem.ReceivedOnBehalfOfName;
                if (taskItem.ReceivedTime != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.ReceivedTime = taskItem.ReceivedTime;
                if (taskItem.RecipientReassignmentProhibited == true)
                    rdoTaskObj.RecipientReassignmentProhibited = taskItem.RecipientReassignmentProhibited;
                if (taskItem.ReminderOverrideDefault == true)
                    rdoTaskObj.ReminderOverrideDefault = taskItem.ReminderOverrideDefault;
                if (taskItem.ReminderPlaySound == true)
                    rdoTaskObj.ReminderPlaySound = taskItem.ReminderPlaySound;
                // Unlike the other booleans, ReminderSet is written in both cases, so the target
                // explicitly gets false when the source reminder is off.
                if (taskItem.ReminderSet == true)
                    rdoTaskObj.ReminderSet = true;
                else
                    rdoTaskObj.ReminderSet = false;
                if (!string.IsNullOrEmpty(taskItem.ReminderSoundFile))
                    rdoTaskObj.ReminderSoundFile = taskItem.ReminderSoundFile;
                if (taskItem.ReminderTime != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.ReminderTime = taskItem.ReminderTime;
                if (!string.IsNullOrEmpty(taskItem.Role))
                    rdoTaskObj.Role = taskItem.Role;
                if (!string.IsNullOrEmpty(taskItem.RTFBody))
                    rdoTaskObj.RTFBody = taskItem.RTFBody;
                if (!string.IsNullOrEmpty(taskItem.SchedulePlusPriority))
                    rdoTaskObj.SchedulePlusPriority = taskItem.SchedulePlusPriority;
                if (!string.IsNullOrEmpty(taskItem.SenderEmailAddress))
                    rdoTaskObj.SenderEmailAddress = taskItem.SenderEmailAddress;
                if (!string.IsNullOrEmpty(taskItem.SenderEmailType))
                    rdoTaskObj.SenderEmailType = taskItem.SenderEmailType;
                if (!string.IsNullOrEmpty(taskItem.SenderEntryID))
                    rdoTaskObj.SenderEntryID = taskItem.SenderEntryID;
                if (!string.IsNullOrEmpty(taskItem.SenderName))
                    rdoTaskObj.SenderName = taskItem.SenderName;
                // Sensitivity 0 to 3 is copied, including 0.
                if (taskItem.Sensitivity >= 0 && taskItem.Sensitivity < 4)
                    rdoTaskObj.Sensitivity = taskItem.Sensitivity;
                if (taskItem.SentOn != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.SentOn = taskItem.SentOn;
                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfEmailAddress))
                    rdoTaskObj.SentOnBehalfOfEmailAddress = taskItem.SentOnBehalfOfEmailAddress;
                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfEmailType))
                    rdoTaskObj.SentOnBehalfOfEmailType = taskItem.SentOnBehalfOfEmailType;
                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfEntryID))
                    rdoTaskObj.SentOnBehalfOfEntryID = taskItem.SentOnBehalfOfEntryID;
                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfName))
                    rdoTaskObj.SentOnBehalfOfName = taskItem.SentOnBehalfOfName;
                if (taskItem.StartDate != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.StartDate = taskItem.StartDate;
                if (taskItem.DueDate != Convert.ToDateTime("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.DueDate = taskItem.DueDate;
                // Status is copied only when it is positive. Zero leaves the target's own status
                // value unchanged.
                if (taskItem.Status > 0)
                    rdoTaskObj.Status = taskItem.Status;
                if (!string.IsNullOrEmpty(taskItem.StatusOnCompletionRecipients))
                    rdoTaskObj.StatusOnCompletionRecipients = taskItem.StatusOnCompletionRecipients;
                if (!string.IsNullOrEmpty(taskItem.StatusUpdateRecipients))
                    rdoTaskObj.StatusUpdateRecipients = taskItem.StatusUpdateRecipients;
                if (!string.IsNullOrEmpty(taskItem.Subject))
                    rdoTaskObj.Subject = taskItem.Subject;
                if (taskItem.TeamTask== true)
                    rdoTaskObj.TeamTask = taskItem.TeamTask;
                if (!string.IsNullOrEmpty(taskItem.To))
                    rdoTaskObj.To = taskItem.To;
                if (taskItem.TotalWork > 0)
                    rdoTaskObj.TotalWork = taskItem.TotalWork;
                if (taskItem.UnRead == true)
                    rdoTaskObj.UnRead = taskItem.UnRead;
                if (!string.IsNullOrEmpty(taskItem.VotingOptions))
                    rdoTaskObj.VotingOptions = taskItem.VotingOptions;
                if (!string.IsNullOrEmpty(taskItem.VotingResponse))
                    rdoTaskObj.VotingResponse = taskItem.VotingResponse;
                // Flags is always written, widened to Int64, under the numeric tag. This write has
                // no local guard, so a failure here skips all the named properties below and makes
                // the method return false.
                rdoTaskObj.set_Fields(0x0e070003, (Int64)taskItem.Flags);
                // Each named property below sits in its own try, so one rejected property does not
                // stop the others from being written.
                try
                {
                    if (taskItem.TaskAccepted == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8108000B", taskItem.TaskAccepted);
                }
                catch (Exception) { }
                try
                {
                    if (taskItem.TaskResetReminder == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8107000B", taskItem.TaskResetReminder);
                }
                catch (Exception) { }
                try
                {
                    if (taskItem.TaskDeadOccur == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8109000B", taskItem.TaskDeadOccur);
                }
                catch (Exception) { }
                try
                {
                    // TaskHistory is written only when it is positive.
                    if (taskItem.TaskHistory > 0)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/811A0003", taskItem.TaskHistory);
                }
                catch (Exception) { }
                try
                {
                    // Recurrence is the only named-property write whose failure is logged rather
                    // than silently ignored.
                    if (!string.IsNullOrEmpty(taskItem.Recurrence))
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81160102", taskItem.Recurrence);
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogInformation(ex.Message);
                    m_objLogFile.LogInformation(ex.StackTrace);
                }
                try
                {
                    if (taskItem.TaskFCreator == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/811E000B", taskItem.TaskFCreator);
                }
                catch (Exception) { }
                try
                {
                    // Contacts is written as a single string value into its named property when it
                    // is non-empty.
                    if (!string.IsNullOrEmpty(taskItem.Contacts))
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", taskItem.Contacts);
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged. Changes already applied to
                // rdoTaskObj before the exception are not rolled back.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
                return false;
            }
            return(true);
        }



    }
}
