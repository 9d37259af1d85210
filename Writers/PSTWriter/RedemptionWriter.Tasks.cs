/*
 * Copies task items from the messaging-item model into a PST through Redemption RDO objects, and
 * adds two attachment helpers that work on mail items. SaveTaskItemToPST resolves or creates the
 * target folder and adds a new RDO task there. It then copies scalar fields, one body format, the
 * attachments and the recurrence onto that task, and saves it in a loop that retries while
 * DiskFullContinue stays true. Attachment content is routed through a file under
 * m_strTempFolderPath, which is deleted once the attachment is added. IsEmbeddedItemsPresent scans
 * a Mail for embedded messages or .eml files, RemoveAllEmbededEMLAttachments strips .eml and .dat
 * attachments from an RDO mail, and each method catches and logs exceptions from its body through
 * m_objLogFile instead of rethrowing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using TORTEZA.SysMessagingItems;

using Redemption;
using Logger;
using PSTWriter;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region method

        /// <summary>
        /// Returns true as soon as it finds one qualifying attachment: either one marked embedded
        /// whose EmbeddedMessage is non-null, or one not marked embedded whose FileName ends in
        /// ".eml". A null mail, a null collection or an empty collection returns false without
        /// entering the loop.
        /// </summary>
        private bool IsEmbeddedItemsPresent(Mail p_objMail)
        {
            bool blnIsEmbeddedMailPresent = false;
            string strMethodName = "IsEmbeddedItemsPresent";
            try
            {
                if (p_objMail != null && p_objMail.Attachments != null && p_objMail.Attachments.Count > 0)
                {
                    // Count is read once before the loop. This Mail collection is indexed from 0
                    // to Count-1, unlike the RDO collection in the next method, which is addressed
                    // from 1.
                    int numOfAttach = p_objMail.Attachments.Count;
                    for (short i = 0; i < numOfAttach; i++)
                    {
                        // Each attachment gets its own try, so a failure reading one attachment is
                        // logged and the scan moves on to the next index instead of ending the
                        // method.
                        try
                        {
                            Attachment objAttach = (Attachment)p_objMail.Attachments[i];
                            // When IsEmbeded is true, the else-if file-name check is skipped. An
                            // embedded attachment whose EmbeddedMessage comes back null therefore
                            // counts for nothing, even if its file name ends in ".eml".
                            if (objAttach != null && objAttach.IsEmbeded)
                            {
                                GenericMessageItem objMsg = objAttach.EmbeddedMessage;
                                if (objMsg != null)
                                {
                                    blnIsEmbeddedMailPresent = true;
                                    break;
                                }
                            }
                            else if (objAttach != null && !string.IsNullOrEmpty(objAttach.FileName))
                            {
                                // The suffix test is case-sensitive, so "note.eml" matches but
                                // "note.EML" does not.
                                if (objAttach.FileName.EndsWith(".eml"))
                                {
                                    blnIsEmbeddedMailPresent = true;
                                    break;
                                }
                            }

                        }
                        catch (Exception excep)
                        {
                            m_objLogFile.LogInformation("In loop");
                            m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                        }

                    }
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
            }
            // The result is also false when the outer try fails before any match is recorded.
            return blnIsEmbeddedMailPresent;
        }
                
        /// <summary>
        /// This will remove all the embeded EML from the Attachments
        /// </summary>
        /// <param name="p_objMail"></param>
        private bool RemoveAllEmbededEMLAttachments(ref Redemption.RDOMail p_objMail)
        {
            // Returns true when at least one attachment name ends in ".eml" or ".dat", even if a
            // later removal of that attachment fails. The ref mail is modified in place, and no
            // save happens here.
            String strMethodName = "RemoveAllEmbededEMLAttachments";
            bool isEMLPresent = false;
            ArrayList arrLstFilesName = null;
            int numOfAttach = 0;
            try
            {
                if (p_objMail != null && p_objMail.Attachments != null && p_objMail.Attachments.Count > 0)
                {
                    // Names are collected in a first pass and removals happen in a second pass.
                    // This keeps the first loop from reading a collection whose 1-based indices
                    // shift under it as items are removed.
                    arrLstFilesName = new ArrayList();

                    numOfAttach = p_objMail.Attachments.Count;
                    // RDO attachments are addressed from 1 to Count inclusive.
                    for (short i = 1; i <= numOfAttach; i++)
                    {
                        try
                        {
                            RDOAttachment attachment = p_objMail.Attachments[i];
                            // ".dat" names are gathered along with ".eml" names, and both suffix
                            // tests are case-sensitive.
                            if (attachment.FileName.EndsWith(".eml") || attachment.FileName.EndsWith(".dat"))
                            {
                                isEMLPresent = true;
                                arrLstFilesName.Add(attachment.FileName);
                            }
                        }
                        catch (Exception excep)
                        {
                            m_objLogFile.LogInformation("In loop");
                            m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                        }
                    }

                    #region Remove the attachments from the Message
                    // Matching is by file name against the list built above, so every attachment
                    // that carries one of those names is removed.
                    for (short i = 1; i <= numOfAttach; i++)
                    {
                        try
                        {
                            RDOAttachment attachment = p_objMail.Attachments[i];
                            if (attachment != null && arrLstFilesName.Contains(attachment.FileName))
                            {
                                // After a removal the remaining attachments shift down one index.
                                // Setting i to 0 lets the loop's i++ restart the scan at 1, using
                                // the refreshed Count. Example: a.eml, b.txt, c.dat; index 1 is
                                // removed and the scan restarts over b.txt, c.dat; index 2 is
                                // removed and the scan restarts over b.txt alone, which matches
                                // nothing, so the loop ends.
                                p_objMail.Attachments.Remove(i);
                                i = 0;
                                numOfAttach = p_objMail.Attachments.Count;
                            }
                        }
                        catch (Exception excep)
                        {
                            m_objLogFile.LogInformation("In loop");
                            m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
            }
            finally
            {
                // The name list is emptied in finally, so this runs on success and on failure
                // alike.
                if (arrLstFilesName != null)
                {
                    arrLstFilesName.Clear();
                    arrLstFilesName = null;
                }
            }

            return isEMLPresent;
        }

        /// <summary>
        /// Returns true only when objRTask.Save succeeds. f_messageItem must be a TaskItem, or the
        /// cast throws into the outer catch. Failures in folder creation, the cast or Items.Add
        /// skip straight to that catch and return false, while failures during the property copy
        /// still fall through to the save loop.
        /// </summary>
        private bool SaveTaskItemToPST(GenericMessageItem f_messageItem, string FolderPath)
        {
            string strMethodName = "createTaskItem";            
            RDOFolder objParenetFolder = null;
            TaskItem objTask = null;
            RDOTaskItem objRTask = null;
            RDORecurrencePattern objRecPattern = null;
            // Set when the plain-text body wins. The HTML and RTF branches below run only while it
            // is still false.
            bool boolBodySet = false;
            bool blnWriteSuccess = false;

            try
            {
                // The returned folder is released in finally, whichever path the method takes.
                objParenetFolder = CreateFolderIfNotPresent(FolderPath);           
                objTask = (TaskItem)f_messageItem;
                // The new task lives only in memory until the Save in the loop near the end of the
                // method.
                objRTask = (RDOTaskItem)objParenetFolder.Items.Add(rdoItemType.olTaskItem);
                // Property copying has its own try. An exception partway through is logged at its
                // catch, the fields set before it stay set, and the item is still saved.
                try
                {
                    objRTask.ActualWork = objTask.ActualWork;
                    objRTask.AlternateRecipientAllowed = objTask.AlternateRecipientAllowed;
                    objRTask.AutoForwarded = objTask.AutoForwarded;
                    objRTask.BCC = objTask.BCC;
                    objRTask.BillingInformation = objTask.BillingInformation;
                    // Body precedence: a non-empty plain-text Body is used with format 1 and
                    // blocks the other two. With Body empty and both HTMLBody and RTFBody present,
                    // HTML is set with format 2 first, then RTF overwrites the format with 3,
                    // because the RTF branch comes later.
                    if (!string.IsNullOrEmpty(objTask.Body))
                    {
                        objRTask.Body = objTask.Body;
                        objRTask.BodyFormat = 1; //plain text
                        boolBodySet = true;
                    }

                    objRTask.CardData = objTask.CardData;
                    // Categories sits in its own try, so a failure there is only logged as
                    // information and the remaining fields still copy.
                    try
                    {
                        objRTask.Categories = objTask.Categories;
                    }
                    catch (Exception excep)
                    {
                        m_objLogFile.LogInformation(excep.Message);
                        m_objLogFile.LogInformation(excep.StackTrace);
                    }
                    objRTask.CC = objTask.CC;
                    objRTask.Companies = objTask.Companies;
                    objRTask.Complete = objTask.Complete;
                    objRTask.ConversationTopic = objTask.ConversationTopic;
                    // Each date field is copied only when it is neither DateTime.MinValue nor
                    // DateTime.MaxValue. Both end points are treated as "no date", and the RDO
                    // field keeps its default.
                    if (objTask.DateCompleted != DateTime.MinValue &&
                        objTask.DateCompleted != DateTime.MaxValue)
                        objRTask.DateCompleted = objTask.DateCompleted;

                    if (objTask.DeferredDeliveryTime != DateTime.MinValue &&
                        objTask.DeferredDeliveryTime != DateTime.MaxValue)
                        objRTask.DeferredDeliveryTime = objTask.DeferredDeliveryTime;

                    // The delegation state is converted by a plain numeric cast between the two
                    // enum types.
                    objRTask.DelegationState = (rdoTaskDelegationState)objTask.DelegationState;
                    objRTask.DeleteAfterSubmit = objTask.DeleteAfterSubmit;
                    objRTask.DownloadPictures = objTask.DownloadPictures;
                    if (objTask.ExpiryTime != DateTime.MinValue &&
                        objTask.ExpiryTime != DateTime.MaxValue)
                        objRTask.ExpiryTime = objTask.ExpiryTime;

                    if (objTask.FlagDueBy != DateTime.MinValue &&
                        objTask.FlagDueBy != DateTime.MaxValue)
                        objRTask.FlagDueBy = objTask.FlagDueBy;

                    objRTask.FlagIcon = objTask.FlagIcon;
                    objRTask.FlagRequest = objTask.FlagRequest;
                    objRTask.FlagStatus = objTask.FlagStatus;
                    objRTask.HidePaperClip = objTask.HidePaperClip;
                    // HTML is applied only when no plain-text body was set above.
                    if (!string.IsNullOrEmpty(objTask.HTMLBody) && boolBodySet == false)
                    {
                        objRTask.HTMLBody = objTask.HTMLBody;
                        objRTask.BodyFormat = 2; //HTML
                    }

                    objRTask.Importance = objTask.Importance;
                    objRTask.InternetCodepage = objTask.InternetCodepage;
                    // The message class is always forced to "IPM.Task", whatever class the source
                    // item carried.
                    objRTask.MessageClass = "IPM.Task";
                    //http://support.microsoft.com/kb/171596
                    if (objTask.Mileage!=null)
                        objRTask.Mileage = objTask.Mileage;

                    objRTask.NoAging = objTask.NoAging;
                    objRTask.Ordinal = objTask.Ordinal;
                    objRTask.OriginatorDeliveryReportRequested = objTask.OriginatorDeliveryReportRequested;
                    objRTask.Owner = objTask.Owner;
                    objRTask.PercentComplete = objTask.PercentComplete;
                    objRTask.ReadReceiptRequested = objTask.ReadReceiptRequested;
                    objRTask.ReceivedByEntryID = objTask.ReceivedByEntryID;
                    objRTask.ReceivedByName = objTask.ReceivedByName;
                    objRTask.ReceivedOnBehalfOfEntryID = objTask.ReceivedOnBehalfOfEntryID;
                    objRTask.ReceivedOnBehalfOfName = objTask.ReceivedOnBehalfOfName;
                    if (objTask.ReceivedTime != DateTime.MinValue &&
                        objTask.ReceivedTime != DateTime.MaxValue)
                        objRTask.ReceivedTime = objTask.ReceivedTime;

                    objRTask.RecipientReassignmentProhibited = objTask.RecipientReassignmentProhibited;
                    objRTask.ReminderOverrideDefault = objTask.ReminderOverrideDefault;
                    // Reminder sound, flag and time are copied only when the source has a reminder
                    // set. Otherwise the new item keeps its own reminder defaults, and
                    // ReminderOverrideDefault is still copied unconditionally.
                    if (objTask.ReminderSet)
                    {
                        objRTask.ReminderPlaySound = objTask.ReminderPlaySound;
                        objRTask.ReminderSet = objTask.ReminderSet;
                        objRTask.ReminderSoundFile = objTask.ReminderSoundFile;
                        if (objTask.ReminderTime != DateTime.MinValue &&
                            objTask.ReminderTime != DateTime.MaxValue)
                            objRTask.ReminderTime = objTask.ReminderTime;
                    }
                    objRTask.Role = objTask.Role;
                    // RTF is applied only when no plain-text body was set. If HTML was set just
                    // before, this replaces its body format.
                    if (!string.IsNullOrEmpty(objTask.RTFBody) && boolBodySet == false)
                    {
                        objRTask.RTFBody = objTask.RTFBody;
                        objRTask.BodyFormat = 3; //rich text
                    }

                    objRTask.SchedulePlusPriority = objTask.SchedulePlusPriority;
                    objRTask.SenderEmailAddress = objTask.SenderEmailAddress;
                    objRTask.SenderEmailType = objTask.SenderEmailType;
                    objRTask.SenderEntryID = objTask.SenderEntryID;
                    objRTask.SenderName = objTask.SenderName;
                    objRTask.Sensitivity = objTask.Sensitivity;
                    objRTask.Sent = objTask.Sent;
                    if (objTask.SentOn != DateTime.MinValue &&
                        objTask.SentOn != DateTime.MaxValue)
                        objRTask.SentOn = objTask.SentOn;
                    objRTask.SentOnBehalfOfEmailAddress = objTask.SentOnBehalfOfEmailAddress;
                    objRTask.SentOnBehalfOfEmailType = objTask.SentOnBehalfOfEmailType;
                    objRTask.SentOnBehalfOfEntryID = objTask.SentOnBehalfOfEntryID;
                    objRTask.SentOnBehalfOfName = objTask.SentOnBehalfOfName;
                    if (objTask.StartDate != DateTime.MinValue &&
                        objTask.StartDate != DateTime.MaxValue)
                        objRTask.StartDate = objTask.StartDate;

                    if (objTask.DueDate != DateTime.MinValue &&
                        objTask.DueDate != DateTime.MaxValue)
                        objRTask.DueDate = objTask.DueDate;

                    objRTask.Status = objTask.Status;

                    objRTask.StatusOnCompletionRecipients = objTask.StatusOnCompletionRecipients;
                    objRTask.StatusUpdateRecipients = objTask.StatusUpdateRecipients;
                    objRTask.TeamTask = objTask.TeamTask;
                    objRTask.TotalWork = objTask.TotalWork;
                    objRTask.Subject = objTask.Subject;
                    objRTask.To = objTask.To;
                    objRTask.UnRead = objTask.UnRead;
                    objRTask.VotingOptions = objTask.VotingOptions;
                    objRTask.VotingResponse = objTask.VotingResponse;                    
                    // Priority is written through set_Fields to a MAPI property tag rather than
                    // through a typed property on the RDO task.
                    objRTask.set_Fields("http://schemas.microsoft.com/mapi/proptag/0x00260003", objTask.Priority);

                    #region//Attachments
                    // Each attachment is processed in its own try/catch/finally. A failure on one
                    // is logged with the "While adding attachment" prefix and the loop continues.
                    // The finally releases the RDO attachment and removes any leftover temp file.
                    if (objTask.Attachments != null && objTask.Attachments.Count > 0)
                    {
                        RDOAttachment objRAttach = null;
                        string strTempFilePath = null;
                        // The source collection is indexed from 0. For regular files, i is also
                        // passed to Add as the position.
                        for (int i = 0; i < objTask.Attachments.Count; i++)
                        {
                            try
                            {
                                Attachment objAttach = (Attachment)objTask.Attachments[i];                                
                                if (objAttach != null)
                                {                                                   
                                    // Plain files and OLE objects (including embedded ones flagged
                                    // as OLE) are written to a temp file and re-added from disk.
                                    // Embedded non-OLE items take the else branch and are handed
                                    // to MapToRDOEmbeddedAttachmentObject.
                                    if (!objAttach.IsEmbeded || objAttach.IsOLEObject)
                                    {
                                        //To handle TRR-1045 exception                                   
                                        strTempFilePath = m_strTempFolderPath;
                                        // NUL, CR and LF characters are stripped from FileName,
                                        // and the cleaned name is written back onto the source
                                        // attachment object itself.
                                        if (objAttach.FileName != null)
                                        {
                                            objAttach.FileName = objAttach.FileName.Replace("\0", "");
                                            objAttach.FileName = objAttach.FileName.Replace("\r", "");
                                            objAttach.FileName = objAttach.FileName.Replace("\n", "");
                                        }
                                        // Name fallback order: FileName, then DisplayName, then
                                        // "Sys_Recovered" plus Extension, then bare
                                        // "Sys_Recovered". Example: no file name, no display name
                                        // and an Extension of ".pdf" gives "Sys_Recovered.pdf".
                                        // The chosen name then passes through removeInvalidChar.
                                        string strAttachFileName = String.Empty;

                                        if (!String.IsNullOrEmpty(objAttach.FileName)) strAttachFileName = objAttach.FileName;
                                        else if (!String.IsNullOrEmpty(objAttach.DisplayName)) strAttachFileName = objAttach.DisplayName;
                                        else if (!String.IsNullOrEmpty(objAttach.Extension)) strAttachFileName = "Sys_Recovered" + objAttach.Extension;
                                        else strAttachFileName = "Sys_Recovered";
                                        //To handle TRD-2824 exception
                                        strAttachFileName = removeInvalidChar(strAttachFileName);

                                        // Each branch appends the directory separator and
                                        // strAttachFileName to the temp folder path, so the temp
                                        // file is named after the cleaned fallback name.
                                        if (!String.IsNullOrEmpty(objAttach.FileName)) strTempFilePath += System.IO.Path.DirectorySeparatorChar + strAttachFileName;
                                        else if (!String.IsNullOrEmpty(objAttach.DisplayName)) strTempFilePath += System.IO.Path.DirectorySeparatorChar + strAttachFileName;
                                        else strTempFilePath += System.IO.Path.DirectorySeparatorChar + strAttachFileName;
                                        
                                        // The raw bytes from AsArray are written with
                                        // WriteAllBytes, which overwrites any file already at that
                                        // path.
                                        byte[] arrData = objAttach.AsArray;
                                        System.IO.File.WriteAllBytes(strTempFilePath, arrData);
                                        // Regular files are added by value at position i. OLE
                                        // objects are added as olOLE at the attachment's own
                                        // Position. Both use objAttach.FileName as the display
                                        // name, which can be empty even when a fallback name was
                                        // used for the temp file.
                                        if (!objAttach.IsOLEObject)
                                            objRAttach = (RDOAttachment)objRTask.Attachments.Add(strTempFilePath, rdoAttachmentType.olByValue, i, objAttach.FileName);
                                        else if (objAttach.IsOLEObject)
                                            objRAttach = (RDOAttachment)objRTask.Attachments.Add(strTempFilePath, rdoAttachmentType.olOLE, objAttach.Position, objAttach.FileName);

                                        // The temp file is removed right after Add. The finally
                                        // block repeats the check in case an exception skipped
                                        // this line.
                                        if(System.IO.File.Exists(strTempFilePath))
                                            System.IO.File.Delete(strTempFilePath);
                                    }
                                    else if (objAttach.IsEmbeded)
                                    {
                                         // The RDO task is passed as an object by ref together
                                         // with a type string. The helper fills objRAttach through
                                         // its ref parameter, and that result is saved and
                                         // released like the others.
                                         object objParentItem = objRTask;
                                        MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.taskitem", ref objParentItem, ref objRAttach, objAttach);
                                        objParentItem = null;
                                    }
                                }
                                objAttach = null;
                                // Saves the RDO attachment before it is released in finally.
                                objRAttach.Save();
                            }
                            catch (Exception excep)
                            {
                                m_objLogFile.LogError(CLASS_NAME,strMethodName, "While adding attachment :: " ,excep);
                            }
                            finally
                            {
                                // Each RDO attachment is released and nulled per iteration, so the
                                // next iteration starts with no attachment reference held.
                                if (objRAttach != null)
                                {
                                    Marshal.ReleaseComObject(objRAttach);
                                    objRAttach = null;
                                }
                                if (!String.IsNullOrEmpty(strTempFilePath) && System.IO.File.Exists(strTempFilePath))
                                    System.IO.File.Delete(strTempFilePath);
                            }
                        }
                    }
                    #endregion

                    // Recurrence is touched only when the source is recurring. The IsRecurring
                    // flag is always written as a named property first.
                    if (objTask.IsRecurring)
                    {
                        //Set isRecurring property as well
                        objRTask.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8126000B", objTask.IsRecurring);
                        // With no stored RecurrenceState, the pattern is rebuilt field by field
                        // from ObjectRecurrence. Otherwise the stored state is written raw in the
                        // else branch.
                        if (string.IsNullOrEmpty(objTask.RecurrenceState))
                        {
                            // The pattern object is released in finally. It is obtained only on
                            // this branch, so it stays null when the raw state is used.
                            objRecPattern = objRTask.GetRecurrencePattern();
                            TORTEZA.SysMessagingItems.Recurrence objRecurrence = objTask.ObjectRecurrence;
                            // A null ObjectRecurrence sets no pattern fields. Only the IsRecurring
                            // flag written above remains.
                            if (objTask.ObjectRecurrence != null)
                            {
                                // Only Daily, Weekly, MonthEnd and Yearly are handled. Any other
                                // RecType leaves the pattern exactly as GetRecurrencePattern
                                // returned it.
                                switch (objTask.ObjectRecurrence.RecurrencePattern)
                                {
                                    case TORTEZA.SysMessagingItems.RecType.Daily:
                                        if (objTask.ObjectRecurrence.DailyRecurrence != null)
                                        {

                                            objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursDaily;
                                            // Interval is copied only when positive. Zero or
                                            // negative leaves the RDO default.
                                            if (objRecurrence.DailyRecurrence.Interval > 0)
                                                objRecPattern.Interval = objRecurrence.DailyRecurrence.Interval;

                                            // Occurrences is set only when EndAfter is true and
                                            // the count is between 1 and 999. For example, 1000 or
                                            // 0 is ignored and the pattern's own count stays.
                                            if (objRecurrence.DailyRecurrence.Occurrence < 1000 &&
                                                objRecurrence.DailyRecurrence.Occurrence > 0 &&
                                                objRecurrence.DailyRecurrence.EndAfter)
                                                objRecPattern.Occurrences = objRecurrence.DailyRecurrence.Occurrence;

                                            // REgenerate is only ever switched on here, never
                                            // explicitly switched off.
                                            if (objRecurrence.DailyRecurrence.RegenerateNewTask)
                                                objRecPattern.REgenerate = true;

                                            // A start date equal to either of these two parsed
                                            // dates is treated as unset, and PatternStartDate is
                                            // left as is.
                                            if (objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM")
                                                && objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                objRecPattern.PatternStartDate = objRecurrence.RecurrenceStartDate;

                                            // EveryWeekDay replaces the day mask with the weekday
                                            // value.
                                            if (objRecurrence.DailyRecurrence.EveryWeekDay == true)
                                                objRecPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowWeekday; //Monday through Friday
                                            
                                            //DailyRecurrence - 'No end date'
                                            objRecPattern.NoEndDate = objRecurrence.DailyRecurrence.NoEndDate;

                                            // The end-by settings have their own try, so a
                                            // rejected end date is logged and the rest of the
                                            // pattern stays as set.
                                            try
                                            {
                                                // EndBy makes the pattern end on a date. The end
                                                // date itself is copied only when it is not one of
                                                // the two unset dates.
                                                if (objRecurrence.DailyRecurrence.EndBy)
                                                {
                                                    objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olOn;
                                                    if (objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") &&
                                                        objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                        objRecPattern.PatternEndDate = objRecurrence.RecurrenceEndDate;
                                                }
                                            }
                                            catch (Exception excep)
                                            {
                                                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                                            }

                                        }
                                        break;

                                    case TORTEZA.SysMessagingItems.RecType.Weekly:
                                        if (objTask.ObjectRecurrence.WeeklyRecurrence != null)
                                        {
                                            // The weekly branch follows the daily one for
                                            // interval, occurrences, start date, regeneration and
                                            // end handling, and adds the day-of-week mask.
                                            objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly;
                                            if (objRecurrence.WeeklyRecurrence.Interval > 0)
                                                objRecPattern.Interval = objRecurrence.WeeklyRecurrence.Interval;

                                            if (objRecurrence.WeeklyRecurrence.Occurrence < 1000 &&
                                                objRecurrence.WeeklyRecurrence.Occurrence > 0 &&
                                                objRecurrence.WeeklyRecurrence.EndAfter)
                                                objRecPattern.Occurrences = objRecurrence.WeeklyRecurrence.Occurrence;

                                            if (objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM")
                                                && objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                objRecPattern.PatternStartDate = objRecurrence.RecurrenceStartDate;

                                            if (objRecurrence.WeeklyRecurrence.RegenerateNewTask)
                                                objRecPattern.REgenerate = true;
                                            
                                            //WeeklyRecurrence - 'No end date'
                                            objRecPattern.NoEndDate = objRecurrence.WeeklyRecurrence.NoEndDate;

                                            // A numeric mask from 1 to 127, which fits in seven
                                            // bits, is used directly. Otherwise the
                                            // semicolon-separated WeekDays string is parsed.
                                            if (objRecurrence.WeeklyRecurrence.WeekDaysInNumber > 0 && objRecurrence.WeeklyRecurrence.WeekDaysInNumber < 128)
                                                objRecPattern.DayOfWeekMask = objRecurrence.WeeklyRecurrence.WeekDaysInNumber;
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(objRecurrence.WeeklyRecurrence.WeekDays))
                                                {
                                                    // Each token "0" to "6" ORs one day flag into the
                                                    // pattern's current mask, with "0" meaning Sunday
                                                    // and "1" Monday. Example: "1;3;5" gives
                                                    // Monday|Wednesday|Friday. Unrecognised tokens such
                                                    // as "7" or " 1" add nothing.
                                                    string[] arrWeekDays = objRecurrence.WeeklyRecurrence.WeekDays.Split(';');
                                                    string strDaysOfWeekMask = string.Empty;
                                                    foreach (string weekDay in arrWeekDays)
                                                    {
                                                        switch (weekDay)
                                                        {
                                                            case "1":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowMonday;
                                                                break;
                                                            case "2":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowTuesday;
                                                                break;
                                                            case "3":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowWednesday;
                                                                break;
                                                            case "4":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowThursday;
                                                                break;
                                                            case "5":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowFriday;
                                                                break;
                                                            case "6":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowSaturday;
                                                                break;
                                                            case "0":
                                                                objRecPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowSunday;
                                                                break;
                                                        }
                                                    }
                                                }
                                            }

                                            // Same end-by handling as the daily branch, in its own
                                            // try so a failure only logs.
                                            try
                                            {
                                                if (objRecurrence.WeeklyRecurrence.EndBy)
                                                {
                                                    objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olOn;
                                                    if (objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") &&
                                                        objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                        objRecPattern.PatternEndDate = objRecurrence.RecurrenceEndDate;
                                                }
                                            }
                                            catch (Exception excep)
                                            {
                                                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                                            }
                                        }
                                        break;

                                    case TORTEZA.SysMessagingItems.RecType.MonthEnd:
                                        if (objTask.ObjectRecurrence.MonthlyRecurrence != null)
                                        {
                                            // MonthEndDay maps to the month-Nth type and
                                            // MonthEndWeek to the plain monthly type. Any other
                                            // subtype leaves RecurrenceType unchanged.
                                            if (objRecurrence.MonthlyRecurrence.RecSubType == RecSubType.MonthEndDay)
                                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthNth;
                                            else if (objRecurrence.MonthlyRecurrence.RecSubType == RecSubType.MonthEndWeek)
                                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthly;

                                            if (objRecurrence.MonthlyRecurrence.Interval > 0)
                                                objRecPattern.Interval = objRecurrence.MonthlyRecurrence.Interval;

                                            if (objRecurrence.MonthlyRecurrence.Occurrence < 1000 &&
                                                objRecurrence.MonthlyRecurrence.Occurrence > 0 &&
                                                objRecurrence.MonthlyRecurrence.EndAfter)
                                                objRecPattern.Occurrences = objRecurrence.MonthlyRecurrence.Occurrence;

                                            if (objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM")
                                                && objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                objRecPattern.PatternStartDate = objRecurrence.RecurrenceStartDate;

                                            // The day mask is copied only when it lies between 1
                                            // and 127.
                                            if (objRecurrence.MonthlyRecurrence.WeekDaysInNumber > 0 &&
                                                objRecurrence.MonthlyRecurrence.WeekDaysInNumber < 128)
                                                objRecPattern.DayOfWeekMask = objRecurrence.MonthlyRecurrence.WeekDaysInNumber;

                                            // Week is used as the pattern Instance only when it is
                                            // from 1 to 5. Other values leave Instance at its
                                            // default.
                                            if (objRecurrence.MonthlyRecurrence.Week > 0 && objRecurrence.MonthlyRecurrence.Week < 6)
                                                objRecPattern.Instance = objRecurrence.MonthlyRecurrence.Week;

                                            if (objRecurrence.MonthlyRecurrence.RegenerateNewTask)
                                                objRecPattern.REgenerate = true;
                                            
                                            //MonthlyRecurrence - 'No end date'
                                            objRecPattern.NoEndDate = objRecurrence.MonthlyRecurrence.NoEndDate;

                                            // End-by handling matches the other branches.
                                            try
                                            {
                                                if (objRecurrence.MonthlyRecurrence.EndBy)
                                                {
                                                    objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olOn;
                                                    if (objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") &&
                                                        objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                        objRecPattern.PatternEndDate = objRecurrence.RecurrenceEndDate;
                                                }
                                            }
                                            catch (Exception excep)
                                            {
                                                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                                            }

                                        }
                                        break;

                                    case TORTEZA.SysMessagingItems.RecType.Yearly:
                                        if (objTask.ObjectRecurrence.YearlyRecurrence != null)
                                        {
                                            // Both locals start at 0, so any enum value that the
                                            // helpers below do not match leaves 0 in place.
                                            int intWeekDay = 0, intWeekDayMask = 0;

                                            // MonthEndDay maps to the year-Nth type and
                                            // MonthEndWeek to the plain yearly type. Other
                                            // subtypes leave the type unchanged.
                                            if (objRecurrence.YearlyRecurrence.RecSubType == RecSubType.MonthEndDay)
                                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearNth;
                                            else if (objRecurrence.YearlyRecurrence.RecSubType == RecSubType.MonthEndWeek)
                                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;


                                            if (objRecurrence.YearlyRecurrence.Occurrence < 1000 &&
                                                objRecurrence.YearlyRecurrence.Occurrence > 0 &&
                                                objRecurrence.YearlyRecurrence.EndAfter)
                                                objRecPattern.Occurrences = objRecurrence.YearlyRecurrence.Occurrence;

                                            if (objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM")
                                                && objRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                objRecPattern.PatternStartDate = objRecurrence.RecurrenceStartDate;
                                            
                                            //YearlyRecurrence - 'No end date'
                                            objRecPattern.NoEndDate = objRecurrence.YearlyRecurrence.NoEndDate;

                                            if (objRecurrence.YearlyRecurrence.RegenerateNewTask)
                                                objRecPattern.REgenerate = true;

                                            if (objRecurrence.YearlyRecurrence.Interval > 0)
                                                objRecPattern.Interval = objRecurrence.YearlyRecurrence.Interval;

                                            // DayOfMonth is parsed with int.Parse. A non-numeric
                                            // value throws past the recurrence code into the catch
                                            // around the property copy, so the later pattern
                                            // fields stay unset but the task is still saved.
                                            if (!string.IsNullOrEmpty(objRecurrence.YearlyRecurrence.DayOfMonth))
                                                objRecPattern.DayOfMonth = int.Parse(objRecurrence.YearlyRecurrence.DayOfMonth);

                                            // setInstanceValue fills intWeekDay. Only results from
                                            // 1 to 5 are copied to Instance.
                                            setInstanceValue(ref intWeekDay, objRecurrence.YearlyRecurrence.WeekEnum);
                                            if (intWeekDay > 0 && intWeekDay < 6)
                                                objRecPattern.Instance = intWeekDay;

                                            // Unlike the monthly branch, the mask is assigned
                                            // unconditionally here. If setWeekDayValue matches
                                            // nothing, the mask is set to 0.
                                            setWeekDayValue(ref intWeekDayMask, objRecurrence.YearlyRecurrence.WeekDaysEnum);
                                            objRecPattern.DayOfWeekMask = intWeekDayMask;

                                            // End-by handling matches the other branches, logged
                                            // on failure.
                                            try
                                            {
                                                if (objRecurrence.YearlyRecurrence.EndBy)
                                                {
                                                    objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olOn;
                                                    if (objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") &&
                                                        objRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM"))
                                                        objRecPattern.PatternEndDate = objRecurrence.RecurrenceEndDate;
                                                }
                                            }
                                            catch (Exception excep)
                                            {
                                                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            //Recurrence gets ignored if this property is set, so put it only if recurrence state is fine
                            try
                            {
                                // The stored state is written as a binary named property. A
                                // failure is logged, and the item is still saved without it.
                                if (!string.IsNullOrEmpty(objTask.RecurrenceState))
                                    objRTask.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81160102",
                                        objTask.RecurrenceState);
                            }
                            catch (Exception excep)
                            {
                                m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                            }
                        }
                    }
                }
                catch (Exception excep)
                {
                    // After logging, control continues to the save loop, so a partly filled task
                    // is still written.
                    m_objLogFile.LogError(CLASS_NAME, strMethodName, " Exception :" + excep);
                }
                // Save loop: success sets true and exits. An error whose message contains the
                // disk-full code raises RaiseOnExportDriveFull and tries again while
                // DiskFullContinue stays true. Any other error logs and exits with false. If
                // DiskFullContinue is false on entry, or turns false during the handler, the loop
                // ends and the method returns false without saving.
                while (DiskFullContinue)
                {
                    try
                    {
                        objRTask.Save();
                        blnWriteSuccess = true;
                        break;
                    }
                    catch (Exception excep)
                    {
                        // The disk-full case is recognised only by text in the exception message,
                        // not by an error code.
                        if (excep.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            m_objLogFile.LogError(CLASS_NAME, strMethodName, excep);
                            blnWriteSuccess = false;
                            break;
                        }
                        blnWriteSuccess = false;
                    }
                }
            }
            catch (Exception excep)
            {
                // The outer catch also raises the drive-full event on the same message text, but
                // it makes no retry, so the result is false.
                if (excep.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }
                blnWriteSuccess = false;
                m_objLogFile.LogError(CLASS_NAME, strMethodName, " Exception :" + excep);
            }
            finally
            {               
                // COM references to the folder, task and pattern are released here on every path.
                // Each is guarded by a null check, because an early failure can leave any of them
                // unassigned.
                if (objParenetFolder != null)
                {
                    Marshal.ReleaseComObject(objParenetFolder);
                    objParenetFolder = null;
                }
                if (objRTask != null)
                {
                    Marshal.ReleaseComObject(objRTask);
                    objRTask = null;
                }
                if (objRecPattern != null)
                {
                    Marshal.ReleaseComObject(objRecPattern);
                    objRecPattern = null;
                }
                objTask = null;
            }
            // True only when the Save call in the loop completed.
            return blnWriteSuccess;
        }
        
        /// <summary>
        /// Maps one WeekDays value to the matching RDO day flag or group of flags through the ref
        /// parameter. All sets 0x7F, which turns on bits 0 to 6, the full range the callers accept
        /// below 128. A value that matches no case leaves p_WeekDayValue unchanged, so the yearly
        /// caller's initial 0 stays.
        /// </summary>
        void setWeekDayValue(ref int p_WeekDayValue, TORTEZA.SysMessagingItems.WeekDays p_WeekDay)
        {
            try
            {
                switch (p_WeekDay)
                {
                    case TORTEZA.SysMessagingItems.WeekDays.Sunday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowSunday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.Monday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowMonday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.Tuesday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowTuesday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.Wednesday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowWednesday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.Thursday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowThursday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.Friday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowFriday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.Saturday:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowSaturday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.WeekDays:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowWeekday; break;
                    case TORTEZA.SysMessagingItems.WeekDays.WeekEndDays:
                        p_WeekDayValue = (int)rdoDaysOfWeek.dowWeekend; break;
                    case TORTEZA.SysMessagingItems.WeekDays.All:
                        p_WeekDayValue = 0x7F; break;
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, "setWeekDayValue", excep);
            }
        }

        #endregion
    }    
}
