/*
 * Copies one SysMessaging appointment into a new Redemption appointment created in a given RDO
 * folder, as one part of the partial RedemptionWriter class. setProperties first copies the
 * scalar, date and recipient fields. It then adds attachments, either through temporary files or
 * through an embedded-item helper. Next it applies recurrence from a raw recurrence blob or from a
 * structured recurrence object, and saves the item. Every save uses the same retry loop, which
 * raises a drive-full notification and tries again while DiskFullContinue stays true. The COM
 * wrappers for the item, its attachments, the recurrence pattern and the passed-in folder are
 * released before the success flag is returned.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Redemption;
using SysMessaging = TORTEZA.SysMessagingItems;

namespace PSTWriter
{
   public partial class RedemptionWriter: PSTWriter
    {
       /// <summary>
       /// Returns false when a save fails with an error other than drive-full, or when an exception
       /// escapes to the outer handler. Otherwise it returns true, which includes paths where no
       /// save is attempted, because isDone starts as true. Errors caught by the inner property,
       /// reminder, category and attachment handlers are only logged and do not change the result.
       /// The folder argument is released in the finally block, so the caller hands its wrapper for
       /// that folder over to this method.
       /// </summary>
       private bool setProperties(SysMessaging.AppointmentItem p_AppointmentItem, RDOFolder p_RdoFolder)
       {
           // Passed to every LogError call so each log entry names this method together with
           // CLASS_NAME.
           string methodName = "setProperties";
           // Declared before the try so the finally block can release the item on every exit,
           // including exits through the outer catch.
           RDOAppointmentItem rdoAppointmentItem = null;
           // Filled only in the structured recurrence branch and released right after that
           // branch's switch.
           RDORecurrencePattern rdoRecurPattern = null;
           RDOFolder rdoFolder = null;
           SysMessaging.AppointmentItem objAppoInfo = null;
           // Assigned only in the structured recurrence branch and read by each case of the
           // pattern switch there.
           SysMessaging.Recurrence objRecurrent;
           // Changed only by the save loops and the outer catch; a path that never reaches a save
           // leaves it at true.
           bool isDone = true;
           try
           {
               // The folder parameter is copied into the local that the finally block releases, so
               // the caller's folder wrapper is released together with the item.
               rdoFolder = p_RdoFolder;
               objAppoInfo = p_AppointmentItem;
               // Items.Add creates the new appointment inside the target folder, and nothing is
               // persisted until one of the Save calls below runs. If Add or the cast throws,
               // rdoAppointmentItem stays null. The outer catch then sets isDone to false, and the
               // finally block releases only the folder.
               rdoAppointmentItem = ((RDOAppointmentItem)rdoFolder.Items.Add(rdoItemType.olAppointmentItem));
               // An exception from any unguarded assignment in this block stops every assignment
               // after it, but it is only logged. Attachments, recurrence and the save still run,
               // using whatever fields were set before the failure.
               try
               {
                   // The message class is set to the plain appointment class whatever class the
                   // source item carried.
                   rdoAppointmentItem.MessageClass = "IPM.Appointment";
                   rdoAppointmentItem.AlternateRecipientAllowed = objAppoInfo.AlternateRecipientAllowed;
                   rdoAppointmentItem.AutoForwarded = objAppoInfo.AutoForwarded;

                   rdoAppointmentItem.BCC = objAppoInfo.BCC;
                   rdoAppointmentItem.BillingInformation = objAppoInfo.BillingInformation;
                   // Null bodies are skipped so the new item keeps its default body instead of
                   // receiving null. HTMLBody and RTFBody below follow the same rule and are
                   // written later, in that order.
                   if (objAppoInfo.Body != null)
                       rdoAppointmentItem.Body = objAppoInfo.Body;
                   rdoAppointmentItem.BodyFormat = objAppoInfo.BodyFormat;
                   // BusyStatus, MeetingStatus and NetMeetingType are cast straight to the
                   // Redemption enums with no range check, so the source integers must already use
                   // the same numbering.
                   rdoAppointmentItem.BusyStatus = (rdoBusyStatus)objAppoInfo.BusyStatus;
                   // Categories have their own guard, so a failure here is logged and copying
                   // continues with CC and the fields after it instead of leaving the property
                   // block.
                   try
                   {
                       rdoAppointmentItem.Categories = objAppoInfo.Categories;
                   }
                   catch (Exception ex)
                   {
                       // This overload takes the exception as a separate argument, unlike the
                       // outer property handler, which joins the exception into the message text.
                       m_objLogFile.LogError(CLASS_NAME, methodName, "error in setting categories", ex);
                   }
                   rdoAppointmentItem.CC = objAppoInfo.CC;
                   rdoAppointmentItem.Companies = objAppoInfo.Companies;
                   rdoAppointmentItem.ConferenceServerAllowExternal = objAppoInfo.ConferenceServerAllowExternal;
                   rdoAppointmentItem.ConferenceServerPassword = objAppoInfo.ConferenceServerPassword;

                   rdoAppointmentItem.ConversationTopic = objAppoInfo.ConversationTopic;
                   // DateTime.MinValue and DateTime.MaxValue serve as "not set" markers in the
                   // source item, and a date holding either one is skipped so the target keeps its
                   // own value. Every later date guard in this method follows the same rule,
                   // including those on recurrence start and end dates.
                   if (objAppoInfo.DeferredDeliveryTime != System.DateTime.MaxValue && objAppoInfo.DeferredDeliveryTime != System.DateTime.MinValue)
                       rdoAppointmentItem.DeferredDeliveryTime = objAppoInfo.DeferredDeliveryTime;
                   rdoAppointmentItem.DeleteAfterSubmit = objAppoInfo.DeleteAfterSubmit;
                   rdoAppointmentItem.DownloadPictures = objAppoInfo.DownloadPictures;
                   // The time-zone and UTC end values are copied here. Start and End themselves
                   // are written near the end of the block, so when both kinds are present the
                   // plain values are written last.
                   if (objAppoInfo.EndInEndTimeZone != System.DateTime.MinValue && objAppoInfo.EndInEndTimeZone != System.DateTime.MaxValue)
                       rdoAppointmentItem.EndInEndTimeZone = objAppoInfo.EndInEndTimeZone;
                   if (objAppoInfo.EndUTC != System.DateTime.MinValue && objAppoInfo.EndUTC != System.DateTime.MaxValue)
                       rdoAppointmentItem.EndUTC = objAppoInfo.EndUTC;
                   if (objAppoInfo.FlagDueBy != System.DateTime.MinValue && objAppoInfo.FlagDueBy != System.DateTime.MaxValue)
                       rdoAppointmentItem.FlagDueBy = objAppoInfo.FlagDueBy;
                   rdoAppointmentItem.FlagIcon = objAppoInfo.FlagIcon;
                   rdoAppointmentItem.FlagRequest = objAppoInfo.FlagRequest;
                   rdoAppointmentItem.FlagStatus = objAppoInfo.FlagStatus;
                   rdoAppointmentItem.GlobalAppointmentID = objAppoInfo.GlobalAppointmentID;
                   rdoAppointmentItem.HidePaperClip = objAppoInfo.HidePaperClip;
                   if (objAppoInfo.HTMLBody != null)
                       rdoAppointmentItem.HTMLBody = objAppoInfo.HTMLBody;
                   // Only 0, 1 and 2 are copied. Any other importance value, such as -1 or 5, is
                   // ignored and the item keeps its default importance.
                   if (objAppoInfo.Importance >= 0 && objAppoInfo.Importance <= 2)
                       rdoAppointmentItem.Importance = objAppoInfo.Importance;
                   rdoAppointmentItem.InternetCodepage = objAppoInfo.InternetCodepage;
                   rdoAppointmentItem.IsOnlineMeeting = objAppoInfo.IsOnlineMeeting;
                   rdoAppointmentItem.Location = objAppoInfo.Location;
                   rdoAppointmentItem.MeetingStatus = (rdoMeetingStatus)objAppoInfo.MeetingStatus;
                   rdoAppointmentItem.MeetingWorkspaceURL = objAppoInfo.MeetingWorkspaceURL;
                   rdoAppointmentItem.Mileage = objAppoInfo.Mileage;
                   rdoAppointmentItem.NetMeetingAutoStart = objAppoInfo.NetMeetingAutoStart;

                   rdoAppointmentItem.NetMeetingDocPathName = objAppoInfo.NetMeetingDocPathName;
                   rdoAppointmentItem.NetMeetingOrganizerAlias = objAppoInfo.NetMeetingOrganizerAlias;
                   rdoAppointmentItem.NetMeetingServer = objAppoInfo.NetMeetingServer;
                   rdoAppointmentItem.NetMeetingType = (rdoNetMeetingType)objAppoInfo.NetMeetingType;
                   rdoAppointmentItem.NetShowURL = objAppoInfo.NetShowURL;
                   rdoAppointmentItem.NoAging = objAppoInfo.NoAging;
                   // OptionalAttendees is written here and is written again as CC further down,
                   // after the organizer recipient has been added.
                   rdoAppointmentItem.OptionalAttendees = objAppoInfo.OptionalAttendees;
                   rdoAppointmentItem.OriginatorDeliveryReportRequested = objAppoInfo.OriginatorDeliveryReportRequested;
                   rdoAppointmentItem.ReadReceiptRequested = objAppoInfo.ReadReceiptRequested;
                   rdoAppointmentItem.ReceivedByEntryID = objAppoInfo.ReceivedByEntryID;
                   rdoAppointmentItem.ReceivedByName = objAppoInfo.ReceivedByName;
                   rdoAppointmentItem.ReceivedOnBehalfOfEntryID = objAppoInfo.ReceivedOnBehalfOfEntryID;
                   rdoAppointmentItem.ReceivedOnBehalfOfName = objAppoInfo.ReceivedOnBehalfOfName;
                   if (objAppoInfo.ReceivedTime != System.DateTime.MinValue && objAppoInfo.ReceivedTime != System.DateTime.MaxValue)
                       rdoAppointmentItem.ReceivedTime = objAppoInfo.ReceivedTime;
                   rdoAppointmentItem.RecipientReassignmentProhibited = objAppoInfo.RecipientReassignmentProhibited;
                   // Reminder fields are copied only when the source has ReminderSet true;
                   // otherwise none of them reach the new item, including the reminder time. The
                   // inner try stops a reminder failure from skipping the properties after this
                   // block.
                   if (objAppoInfo.ReminderSet)
                   {
                       try
                       {
                           // These assignments run in order, so an exception on an earlier field
                           // leaves every later reminder field unset, ReminderSet included, while
                           // the error is logged.
                           rdoAppointmentItem.ReminderMinutesBeforeStart = objAppoInfo.ReminderMinutesBeforeStart;
                           rdoAppointmentItem.ReminderOverrideDefault = objAppoInfo.ReminderOverrideDefault;
                           rdoAppointmentItem.ReminderPlaySound = objAppoInfo.ReminderPlaySound;
                           rdoAppointmentItem.ReminderSet = objAppoInfo.ReminderSet;
                           rdoAppointmentItem.ReminderSoundFile = objAppoInfo.ReminderSoundFile;
                           if (objAppoInfo.ReminderTime != System.DateTime.MinValue && objAppoInfo.ReminderTime != System.DateTime.MaxValue)
                               rdoAppointmentItem.ReminderTime = objAppoInfo.ReminderTime;
                       }
                       catch (Exception ex)
                       {
                           m_objLogFile.LogError(CLASS_NAME, methodName, "error in setting reminder", ex);
                       }
                   }
                   // ReplyTime is outside the reminder guard and follows the usual date sentinel
                   // rule.
                   if (objAppoInfo.ReplyTime != System.DateTime.MinValue && objAppoInfo.ReplyTime != System.DateTime.MaxValue)
                       rdoAppointmentItem.ReplyTime = objAppoInfo.ReplyTime;
                   // An organizer is added only when its address is non-empty. It is added as an
                   // originator-type recipient with an empty name and the SMTP address type.
                   if (!string.IsNullOrEmpty(objAppoInfo.Organizer))
                   {
                       //Mark the organizer recipient through PR_RECIPIENT_FLAGS (sendable + organizer)
                       RDORecipient recip = rdoAppointmentItem.Recipients.AddEx(objAppoInfo.Organizer, "", "SMTP", rdoMailRecipientType.olOriginator);
                       // The flag is set on the entry that AddEx just returned, found again in the
                       // Recipients collection by its Index.
                       rdoAppointmentItem.Recipients[recip.Index].set_Fields(0x5FFD0003, 3);
                   }
                   // To and CC are set from the attendee lists after the organizer has been added.
                   // At this point the CC value copied earlier from the source CC field is
                   // replaced by OptionalAttendees.
                   rdoAppointmentItem.To = objAppoInfo.RequiredAttendees;
                   rdoAppointmentItem.CC = objAppoInfo.OptionalAttendees;
                   // Resources is copied as given, with no check against the attendee lists above.
                   rdoAppointmentItem.Resources = objAppoInfo.Resources;
                   rdoAppointmentItem.ResponseRequested = objAppoInfo.ResponseRequested;
                   if (objAppoInfo.RTFBody != null)
                       rdoAppointmentItem.RTFBody = objAppoInfo.RTFBody;
                   rdoAppointmentItem.SendAsICal = objAppoInfo.SendAsICal;
                   // The sender and sent-on-behalf fields are copied as given, with no check that
                   // the address, type, entry ID and name agree with one another.
                   rdoAppointmentItem.SenderEmailAddress = objAppoInfo.SenderEmailAddress;
                   rdoAppointmentItem.SenderEmailType = objAppoInfo.SenderEmailType;
                   rdoAppointmentItem.SenderEntryID = objAppoInfo.SenderEntryID;
                   rdoAppointmentItem.SenderName = objAppoInfo.SenderName;
                   rdoAppointmentItem.Sensitivity = objAppoInfo.Sensitivity;
                   if (objAppoInfo.SentOn != System.DateTime.MinValue && objAppoInfo.SentOn != System.DateTime.MaxValue)
                       rdoAppointmentItem.SentOn = objAppoInfo.SentOn;
                   rdoAppointmentItem.SentOnBehalfOfEmailAddress = objAppoInfo.SentOnBehalfOfEmailAddress;
                   rdoAppointmentItem.SentOnBehalfOfEmailType = objAppoInfo.SentOnBehalfOfEmailType;
                   rdoAppointmentItem.SentOnBehalfOfEntryID = objAppoInfo.SentOnBehalfOfEntryID;
                   rdoAppointmentItem.SentOnBehalfOfName = objAppoInfo.SentOnBehalfOfName;
                   if (objAppoInfo.StartInStartTimeZone != System.DateTime.MinValue && objAppoInfo.StartInStartTimeZone != System.DateTime.MaxValue)
                       rdoAppointmentItem.StartInStartTimeZone = objAppoInfo.StartInStartTimeZone;
                   if (objAppoInfo.StartUTC != System.DateTime.MinValue && objAppoInfo.StartUTC != System.DateTime.MaxValue)
                       rdoAppointmentItem.StartUTC = objAppoInfo.StartUTC;
                   // Start and End are written after the UTC and time-zone variants, so they are
                   // the last start and end values set on the item.
                   if (objAppoInfo.Start != System.DateTime.MinValue && objAppoInfo.Start != System.DateTime.MaxValue)
                       rdoAppointmentItem.Start = objAppoInfo.Start;
                   if (objAppoInfo.End != System.DateTime.MinValue && objAppoInfo.End != System.DateTime.MaxValue)
                       rdoAppointmentItem.End = objAppoInfo.End;
                   rdoAppointmentItem.Duration = rdoAppointmentItem.Duration;
                   // AllDayEvent is applied after Start and End are in place.
                   rdoAppointmentItem.AllDayEvent = objAppoInfo.AllDayEvent;
                   rdoAppointmentItem.Subject = objAppoInfo.Subject;
                   rdoAppointmentItem.UnRead = objAppoInfo.UnRead;
                   rdoAppointmentItem.VotingOptions = objAppoInfo.VotingOptions;
                   rdoAppointmentItem.VotingResponse = objAppoInfo.VotingResponse;
               }
               catch (Exception ex1)
               {
                   // The exception is joined into the message text here. Processing then continues
                   // to the attachments, so the item can still be saved with the fields set before
                   // the failure.
                   m_objLogFile.LogError(CLASS_NAME, methodName, " Exception : in Propert assigning" + ex1);
               }
               // Attachments are added after the properties and before recurrence, so they are
               // included in the single save that follows. Each attachment has its own try, so a
               // failing attachment is logged and the loop moves on to the next one.
               if (objAppoInfo.Attachments != null && objAppoInfo.Attachments.Count > 0)
               {
                   // These are declared outside the loop so each iteration's finally block can
                   // release what that iteration created. strPath is declared there too so the
                   // finally block can delete a temp file left behind by an exception.
                   RDOAttachment rdoAttachment = null;
                   RDOAttachments rdoAttachments = null;
                   string strPath = null;
                   // The loop index i is also passed as the attachment position for plain files.
                   for (int i = 0; i < objAppoInfo.Attachments.Count; i++)
                   {
                       try
                       {
                           // The cast expects every entry of Attachments to be a
                           // SysMessaging.Attachment. An entry of another type throws
                           // InvalidCastException, which is caught and logged for that entry
                           // alone.
                           SysMessaging.Attachment objAttLoc = ((SysMessaging.Attachment)objAppoInfo.Attachments[i]);
                           if (objAttLoc != null)
                           {
                               //Create file from attachment binary
                               if (!objAttLoc.IsEmbeded || objAttLoc.IsOLEObject)
                               {
                                   // strPath is reset to the temp folder for every attachment so
                                   // that names from earlier iterations do not build up in the
                                   // path.
                                   strPath = m_strTempFolderPath;
                                   if (objAttLoc.FileName != null)
                                   {
                                       // Change it to remove NULL, common characters.
                                       objAttLoc.FileName = objAttLoc.FileName.Replace("\0", "");
                                       // After carriage returns and line feeds are removed as
                                       // well, a FileName made only of these characters becomes
                                       // empty and falls through to the fallback names below.
                                       objAttLoc.FileName = objAttLoc.FileName.Replace("\r", "");
                                       objAttLoc.FileName = objAttLoc.FileName.Replace("\n", "");
                                   }
                                   // The name falls back from FileName to DisplayName, then to
                                   // Sys_Recovered plus the extension, then to Sys_Recovered
                                   // alone. For example, an empty FileName with a DisplayName of
                                   // report.pdf gives report.pdf. With both empty and an Extension
                                   // of .doc, the name is Sys_Recovered.doc.
                                   string attachFileName = string.Empty;
                                   if (!string.IsNullOrEmpty(objAttLoc.FileName))
                                       attachFileName = objAttLoc.FileName;
                                   else if (!string.IsNullOrEmpty(objAttLoc.DisplayName))
                                       attachFileName = objAttLoc.DisplayName;
                                   else if (!string.IsNullOrEmpty(objAttLoc.Extension))
                                       attachFileName = "Sys_Recovered" + objAttLoc.Extension;
                                   else
                                       attachFileName = "Sys_Recovered";

                                   // The chosen name goes through removeInvalidChar before it is
                                   // used in a path. Each branch below then appends the directory
                                   // separator and that name to the temp folder.
                                   attachFileName = removeInvalidChar(attachFileName);
                                   if (!string.IsNullOrEmpty(objAttLoc.FileName))
                                       strPath += (System.IO.Path.DirectorySeparatorChar.ToString() + attachFileName);
                                   else if (!string.IsNullOrEmpty(objAttLoc.DisplayName))
                                       strPath += (System.IO.Path.DirectorySeparatorChar.ToString() + attachFileName);
                                   else
                                       strPath += (System.IO.Path.DirectorySeparatorChar.ToString() + attachFileName);
                                   // WriteAllBytes replaces any existing file with the same name.
                                   // When AsArray is null it throws, which sends this attachment
                                   // to the catch below without adding it.
                                   byte[] b = objAttLoc.AsArray;
                                   System.IO.File.WriteAllBytes(strPath, b);

                                   rdoAttachments = (rdoAppointmentItem).Attachments;
                                   // Plain files are added by value at position i. OLE objects are
                                   // added as OLE at their own stored Position. The cleaned
                                   // FileName is passed as the display name, and it may be empty
                                   // when a fallback name was used for the file.
                                   if(!objAttLoc.IsOLEObject)
                                    rdoAttachment = rdoAttachments.Add(strPath, rdoAttachmentType.olByValue, i, objAttLoc.FileName);
                                   else if (objAttLoc.IsOLEObject)
                                    rdoAttachment = rdoAttachments.Add(strPath, rdoAttachmentType.olOLE, objAttLoc.Position, objAttLoc.FileName);
                                   // The attachment is saved as soon as it is added. The temp file
                                   // is deleted right after, and the finally block deletes it
                                   // again if an exception stops execution before this point.
                                   rdoAttachment.Save();

                                   if (System.IO.File.Exists(strPath))
                                       System.IO.File.Delete(strPath);


                               }
                               else if (objAttLoc.IsEmbeded)
                               {
                                   // The item is passed by reference as an object, together with a
                                   // lowercase type string. Only the local copy is cleared
                                   // afterwards, so rdoAppointmentItem is not changed by what the
                                   // helper does to its reference.
                                   object p_AppItem = rdoAppointmentItem;
                                   MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.appointmentitem", ref p_AppItem, ref rdoAttachment, objAttLoc);
                                   p_AppItem = null;
                               }
                           }
                           objAttLoc = null;
                       }
                       catch (Exception ex1)
                       {
                           m_objLogFile.LogError(CLASS_NAME, methodName, "While adding attachment :: ", ex1);
                       }
                       finally
                       {
                           // The wrappers for this attachment are released here whether it
                           // succeeded or failed, and each is set to null so the next iteration
                           // starts clean.
                           if (rdoAttachments != null)
                           {
                               Marshal.ReleaseComObject(rdoAttachments);
                               rdoAttachments = null;
                           }
                           if (rdoAttachment != null)
                           {
                               Marshal.ReleaseComObject(rdoAttachment);
                               rdoAttachment = null;
                           }
                           // Removes a temp file that was written but not deleted because an
                           // exception occurred between WriteAllBytes and the delete after Save.
                           if (!string.IsNullOrEmpty(strPath) && System.IO.File.Exists(strPath))
                               System.IO.File.Delete(strPath);
                       }
                   }

                   // Covers a wrapper still held after the last iteration, so nothing from the
                   // attachment loop is left unreleased.
                   if (rdoAttachment != null)
                   {
                       Marshal.ReleaseComObject(rdoAttachment);
                       rdoAttachment = null;
                   }
               }
               // Recurrence comes from one of three sources, checked in order: a non-null
               // RecurrenceState, a RecurrenceObject, or neither, in which case the item is saved
               // without a pattern. Items that are not recurring go straight to the save at the
               // end.
               if (objAppoInfo.IsRecurring)
               {
                   // A RecurrenceState that is non-null but empty still takes this branch. In that
                   // case only the type and the recurrence text can be written before the save.
                   if (objAppoInfo != null && objAppoInfo.RecurrenceState != null)
                   {
                       try
                       {
                           // The recurrence type is written only when it is positive. It has its
                           // own try, so a failure here is logged and the state blob is still
                           // written.
                           if (objAppoInfo.RecurrenceType > 0)
                           {
                               // These named properties are written directly through the Fields
                               // accessor instead of through a pattern object. The 8223000B
                               // boolean is set true here and again after the state blob, so it
                               // ends up true if either write succeeds.
                               rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", objAppoInfo.RecurrenceType);
                               rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", true);
                           }

                       }
                       catch (Exception ex)
                       {
                           // Logs a plain informational line first, then the error with the
                           // exception, so the log shows which recurrence step failed.
                           m_objLogFile.LogInformation("Error in setting recurrence type");
                           m_objLogFile.LogError(CLASS_NAME, methodName, ex);
                       }
                       try
                       {
                           //Treat it as binary[Hex string] and not as string
                           if (!string.IsNullOrEmpty(objAppoInfo.RecurrenceState))
                           {
                               // Only a non-empty state is written, and inside its own try, so a
                               // failure is logged and the recurrence text and the save still run.
                               rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102", objAppoInfo.RecurrenceState);
                               rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", true);
                           }
                       }
                       catch (Exception ex)
                       {
                           m_objLogFile.LogInformation("Error in setting recurrence state");
                           m_objLogFile.LogError(CLASS_NAME, methodName, ex);
                       }
                       // The recurrence text has no guard of its own. An exception here skips the
                       // save and reaches the outer catch, which returns false.
                       if (!string.IsNullOrEmpty(objAppoInfo.RecurrenceString))
                           rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F", objAppoInfo.RecurrenceString);

                       // The save loop is the same on every path. A success sets isDone and exits.
                       // An exception whose message contains MAPI_E_NOT_ENOUGH_DISK raises the
                       // drive-full notification, sets isDone to false and tries again. Any other
                       // exception is logged and ends the loop with false. When DiskFullContinue
                       // reads false, the loop stops and isDone keeps its last value.
                       while (DiskFullContinue)
                       {
                           try
                           {
                               rdoAppointmentItem.Save();
                               isDone = true;
                               break;
                           }
                           catch (Exception ex1)
                           {
                               // The drive-full case is detected by text in the exception message,
                               // not by an error code, so a differently worded message goes to the
                               // logged-failure branch.
                               if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                               {
                                   //Call Drive full
                                   RaiseOnExportDriveFull();
                               }
                               else
                               {
                                   // A non-disk failure is final for this item; it is not retried
                                   // and the caller receives false.
                                   m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                   isDone = false;
                                   break;
                               }
                               isDone = false;
                           }
                       }

                   }
                   else if (objAppoInfo.RecurrenceObject != null)
                   {
                       // Each case below fills this pattern object and then saves the item; the
                       // pattern wrapper is released after the switch.
                       rdoRecurPattern = rdoAppointmentItem.GetRecurrencePattern();

                       objRecurrent = objAppoInfo.RecurrenceObject;
                       // The daily and weekly cases save even when their sub-recurrence object is
                       // null. The monthly and yearly cases save only inside their null checks, so
                       // a null MonthlyRecurrence or YearlyRecurrence leaves the item unsaved with
                       // isDone true. A RecurrencePattern value that matches no case also saves
                       // nothing.
                       switch (objAppoInfo.RecurrenceObject.RecurrencePattern)
                       {
                           case TORTEZA.SysMessagingItems.RecType.DAILY:
                               // Daily pattern errors are caught and logged here, and the save
                               // below still runs with whatever pattern fields were set before the
                               // error.
                               try
                               {
                                   if (objRecurrent.DailyRecurrence != null)
                                   {
                                       rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceDaily;
                                       // Interval is copied only when positive, and Occurrences
                                       // only from 1 to 999; a value of 0 or 1000 leaves the
                                       // pattern's own value. The weekly, month-nth and yearly
                                       // cases use the same limits.
                                       if (objRecurrent.DailyRecurrence.Interval > 0)
                                           rdoRecurPattern.Interval = objRecurrent.DailyRecurrence.Interval;
                                       if (objRecurrent.DailyRecurrence.Occurrence > 0 && objRecurrent.DailyRecurrence.Occurrence < 1000)
                                           rdoRecurPattern.Occurrences = objRecurrent.DailyRecurrence.Occurrence;
                                       if (objRecurrent.RecurrenceStartDate != System.DateTime.MinValue && objRecurrent.RecurrenceStartDate != System.DateTime.MaxValue)
                                           rdoRecurPattern.PatternStartDate = objRecurrent.RecurrenceStartDate;
                                       // End kinds are checked in the order EndBy, NoEndDate,
                                       // EndAfter, and only the first true one is applied.
                                       // EndAfter only switches the end kind, so the count comes
                                       // from the Occurrences value set above.
                                       if (objRecurrent.DailyRecurrence.EndBy)
                                       {
                                           if (objRecurrent.RecurrenceEndDate != System.DateTime.MinValue && objRecurrent.RecurrenceEndDate != System.DateTime.MaxValue)
                                           {
                                               if (objRecurrent.RecurrenceEndDate != System.DateTime.MinValue && objRecurrent.RecurrenceEndDate != System.DateTime.MaxValue)
                                               {
                                                   // When the end equals the start, the end is moved 1
                                                   // millisecond later so it falls strictly after the
                                                   // start. With start and end both at T,
                                                   // PatternEndDate becomes T plus 1 ms; any other end
                                                   // date is copied unchanged.
                                                   if (objRecurrent.RecurrenceEndDate == objRecurrent.RecurrenceStartDate)
                                                       rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate.AddMilliseconds(1);
                                                   else
                                                       rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate;
                                               }
                                           }

                                       }
                                       else if (objRecurrent.DailyRecurrence.NoEndDate)
                                       {
                                           // NoEndDate is applied only when EndBy is false. Once
                                           // EndBy is true, NoEndDate and EndAfter are ignored.
                                           rdoRecurPattern.NoEndDate = true;
                                       }
                                       else if (objRecurrent.DailyRecurrence.EndAfter)
                                       {
                                           rdoRecurPattern.PatternEndKind = rdoRecurrenceEndKind.rdoEndAfterN;
                                       }
                                       // if everyWeekDay is true 
                                       if (objRecurrent.DailyRecurrence.EveryWeekDay)
                                       {
                                           rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowWeekday;
                                       }

                                   }
                               }
                               catch (Exception ex2)
                               {
                                   // The exception is joined into the message text. The save loop
                                   // after this catch still runs for the daily case.
                                   m_objLogFile.LogError(CLASS_NAME, methodName, " Exception(daily) :" + ex2);
                               }
                               while (DiskFullContinue)
                               {
                                   try
                                   {
                                       rdoAppointmentItem.Save();
                                       isDone = true;
                                       break;
                                   }
                                   catch (Exception ex1)
                                   {
                                       if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                       {
                                           //Call Drive full
                                           RaiseOnExportDriveFull();
                                       }
                                       else
                                       {
                                           m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                           isDone = false;
                                           break;
                                       }
                                       isDone = false;
                                   }
                               }
                               break;
                           case TORTEZA.SysMessagingItems.RecType.WEEKLY:
                               // The weekly settings have no try of their own. An exception here
                               // skips the save below and goes to the outer catch, which sets
                               // isDone to false.
                               if (objAppoInfo.RecurrenceObject.WeeklyRecurrence != null)
                               {
                                   rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceWeekly;
                                   if (objRecurrent.WeeklyRecurrence.Interval > 0)
                                       rdoRecurPattern.Interval = objRecurrent.WeeklyRecurrence.Interval;
                                   if (objRecurrent.WeeklyRecurrence.Occurrence > 0 && objRecurrent.WeeklyRecurrence.Occurrence < 1000)
                                       rdoRecurPattern.Occurrences = objRecurrent.WeeklyRecurrence.Occurrence;
                                   if (objRecurrent.RecurrenceStartDate != System.DateTime.MinValue && objRecurrent.RecurrenceStartDate != System.DateTime.MaxValue)
                                       rdoRecurPattern.PatternStartDate = objRecurrent.RecurrenceStartDate;
                                   if (objRecurrent.WeeklyRecurrence.EndBy)
                                   {
                                       if (objRecurrent.RecurrenceEndDate != System.DateTime.MinValue && objRecurrent.RecurrenceEndDate != System.DateTime.MaxValue)
                                       {
                                           if (objRecurrent.RecurrenceEndDate == objRecurrent.RecurrenceStartDate)
                                               rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate.AddMilliseconds(1);
                                           else
                                               rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate;
                                       }
                                   }
                                   else if (objRecurrent.WeeklyRecurrence.NoEndDate)
                                   {
                                       rdoRecurPattern.NoEndDate = true;
                                   }
                                   else if (objRecurrent.WeeklyRecurrence.EndAfter)
                                   {
                                       rdoRecurPattern.PatternEndKind = rdoRecurrenceEndKind.rdoEndAfterN;
                                   }
                                   // A WeekDaysInNumber from 1 to 127 is used directly as the day
                                   // bit mask, since the seven day bits fit below 128. Zero or any
                                   // value outside that range falls back to parsing the WeekDays
                                   // text.
                                   if (objRecurrent.WeeklyRecurrence.WeekDaysInNumber > 0 && objRecurrent.WeeklyRecurrence.WeekDaysInNumber < 128)
                                   {
                                       // weekday number 
                                       rdoRecurPattern.DayOfWeekMask = objRecurrent.WeeklyRecurrence.WeekDaysInNumber;
                                   }
                                   else
                                   {
                                       // In weekday string taking days that means that weeks combination.
                                       if (!string.IsNullOrEmpty(objRecurrent.WeeklyRecurrence.WeekDays))
                                       {
                                           // WeekDays is a semicolon-separated list of digits,
                                           // from 0 for Sunday to 6 for Saturday, and each listed
                                           // day's bit is ORed into the mask the pattern already
                                           // holds. For example, 1;3;5 adds Monday, Wednesday and
                                           // Friday. Tokens other than the bare digits 0 to 6,
                                           // including ones with spaces, are ignored.
                                           string[] day_list = objRecurrent.WeeklyRecurrence.WeekDays.Split(';');
                                           string day = string.Empty;
                                           foreach (string day_string in day_list)
                                           {
                                               switch (day_string)
                                               {
                                                   case "1":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowMonday;
                                                       break;
                                                   case "2":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowTuesday;
                                                       break;
                                                   case "3":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowWednesday;
                                                       break;
                                                   case "4":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowThursday;
                                                       break;
                                                   case "5":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowFriday;
                                                       break;
                                                   case "6":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowSaturday;
                                                       break;
                                                   case "0":
                                                       rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowSunday;
                                                       break;
                                               }
                                           }
                                       }
                                   }
                               }
                               // This loop sits outside the WeeklyRecurrence null check, so a
                               // weekly item with no weekly details is still saved.
                               while (DiskFullContinue)
                               {
                                   try
                                   {
                                       rdoAppointmentItem.Save();
                                       isDone = true;
                                       break;
                                   }
                                   catch (Exception ex1)
                                   {
                                       if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                       {
                                           //Call Drive full
                                           RaiseOnExportDriveFull();
                                       }
                                       else
                                       {
                                           m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                           isDone = false;
                                           break;
                                       }
                                       isDone = false;
                                   }
                               }
                               break;
                           case TORTEZA.SysMessagingItems.RecType.MONTHLY:
                               if (objAppoInfo.RecurrenceObject.MonthlyRecurrence != null)
                               {
                                   // MonthDayOfMonthSpecified selects a fixed day number each
                                   // month. Every other subtype goes to the else branch and is
                                   // treated as a relative nth-weekday pattern.
                                   if (objRecurrent.MonthlyRecurrence.RecSubType == TORTEZA.SysMessagingItems.RecSubType.MonthDayOfMonthSpecified)
                                   {
                                       rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceMonthly;

                                       if (!string.IsNullOrEmpty(objRecurrent.MonthlyRecurrence.DayOfMonth))
                                       {
                                           // Each entry is converted and assigned in turn, so for
                                           // a list such as 1;15 the last value, 15, is the one
                                           // kept. A non-numeric entry makes Convert.ToInt32
                                           // throw, which skips the save and ends in the outer
                                           // catch.
                                           string[] daysOfMonthList = objRecurrent.MonthlyRecurrence.DayOfMonth.Split(';');
                                           foreach (string aDay in daysOfMonthList)
                                           {
                                               rdoRecurPattern.DayOfMonth = Convert.ToInt32(aDay);
                                           }
                                       }

                                       // In this subtype, Interval and Occurrences are copied
                                       // without the range checks used in the other cases.
                                       rdoRecurPattern.Interval = objRecurrent.MonthlyRecurrence.Interval;
                                       rdoRecurPattern.Occurrences = objRecurrent.MonthlyRecurrence.Occurrence;
                                       if (objRecurrent.RecurrenceStartDate != System.DateTime.MinValue && objRecurrent.RecurrenceStartDate != System.DateTime.MaxValue)
                                           rdoRecurPattern.PatternStartDate = objRecurrent.RecurrenceStartDate;
                                       // This subtype has no EndAfter handling. Unless NoEndDate
                                       // is set, the end date is used when it is a real date;
                                       // otherwise the end kind stays as the pattern already had
                                       // it.
                                       if (!objRecurrent.MonthlyRecurrence.NoEndDate)
                                       {
                                           // specific DateTime
                                           if (objRecurrent.RecurrenceEndDate != System.DateTime.MinValue && objRecurrent.RecurrenceEndDate != System.DateTime.MaxValue)
                                           {
                                               if (objRecurrent.RecurrenceEndDate == objRecurrent.RecurrenceStartDate)
                                                   rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate.AddMilliseconds(1);
                                               else
                                                   rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate;
                                           }
                                       }
                                       else
                                       {
                                           // End with no end date
                                           rdoRecurPattern.NoEndDate = true;
                                       }

                                       // This loop sits inside the MonthlyRecurrence null check,
                                       // so it runs only for a fixed-day monthly pattern with
                                       // monthly details present.
                                       while (DiskFullContinue)
                                       {
                                           try
                                           {
                                               rdoAppointmentItem.Save();
                                               isDone = true;
                                               break;
                                           }
                                           catch (Exception ex1)
                                           {
                                               if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                               {
                                                   //Call Drive full
                                                   RaiseOnExportDriveFull();
                                               }
                                               else
                                               {
                                                   m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                                   isDone = false;
                                                   break;
                                               }
                                               isDone = false;
                                           }
                                       }
                                   }
                                   else
                                   {
                                       // The relative monthly case is wrapped in its own try, and
                                       // the save is inside that try. An error is logged and the
                                       // item is then left unsaved, with isDone keeping its
                                       // current value.
                                       try
                                       {
                                           rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceMonthNth;
                                           if (objRecurrent.MonthlyRecurrence.Interval > 0)
                                               rdoRecurPattern.Interval = objRecurrent.MonthlyRecurrence.Interval;
                                           if (objRecurrent.MonthlyRecurrence.Occurrence > 0 && objRecurrent.MonthlyRecurrence.Occurrence < 1000)
                                               rdoRecurPattern.Occurrences = objRecurrent.MonthlyRecurrence.Occurrence;
                                           if (objRecurrent.RecurrenceStartDate != System.DateTime.MinValue && objRecurrent.RecurrenceStartDate != System.DateTime.MaxValue)
                                               rdoRecurPattern.PatternStartDate = objRecurrent.RecurrenceStartDate;
                                           if (objRecurrent.MonthlyRecurrence.EndBy)
                                           {
                                               if (objRecurrent.RecurrenceEndDate != System.DateTime.MinValue && objRecurrent.RecurrenceEndDate != System.DateTime.MaxValue)
                                               {
                                                   if (objRecurrent.RecurrenceEndDate == objRecurrent.RecurrenceStartDate)
                                                       rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate.AddMilliseconds(1);
                                                   else
                                                       rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate;
                                               }
                                           }
                                           else if (objRecurrent.MonthlyRecurrence.NoEndDate)
                                           {
                                               rdoRecurPattern.NoEndDate = true;
                                           }
                                           else if (objRecurrent.MonthlyRecurrence.EndAfter)
                                           {
                                               rdoRecurPattern.PatternEndKind = rdoRecurrenceEndKind.rdoEndAfterN;
                                           }

                                           // The rules match the weekly case: a WeekDaysInNumber
                                           // from 1 to 127 is used directly as the mask, and
                                           // otherwise the Week_Day text is parsed.
                                           if (objRecurrent.MonthlyRecurrence.WeekDaysInNumber > 0 && objRecurrent.MonthlyRecurrence.WeekDaysInNumber < 128)
                                           {
                                               // weekday number 
                                               rdoRecurPattern.DayOfWeekMask = objRecurrent.MonthlyRecurrence.WeekDaysInNumber;
                                           }
                                           else
                                           {
                                               // In weekday string taking days that means that weeks combination.
                                               if (!string.IsNullOrEmpty(objRecurrent.MonthlyRecurrence.Week_Day))
                                               {
                                                   string[] day_list = objRecurrent.MonthlyRecurrence.Week_Day.Split(';');
                                                   string day = string.Empty;
                                                   // The mask is cleared before the listed days are
                                                   // ORed in, so only the days named in Week_Day
                                                   // remain. The digits use the same coding as the
                                                   // weekly case, 0 for Sunday through 6 for Saturday.
                                                   rdoRecurPattern.DayOfWeekMask = 0;
                                                   foreach (string day_string in day_list)
                                                   {
                                                       switch (day_string)
                                                       {
                                                           case "1":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowMonday;
                                                               break;
                                                           case "2":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowTuesday;
                                                               break;
                                                           case "3":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowWednesday;
                                                               break;
                                                           case "4":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowThursday;
                                                               break;
                                                           case "5":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowFriday;
                                                               break;
                                                           case "6":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowSaturday;
                                                               break;
                                                           case "0":
                                                               rdoRecurPattern.DayOfWeekMask |= (int)rdoDaysOfWeek.dowSunday;
                                                               break;
                                                       }
                                                   }
                                               }
                                           }

                                           // Week values 1 to 5 choose which occurrence of the day
                                           // in the month is used. A value of 0, or 6 and above,
                                           // leaves Instance unchanged.
                                           if (objRecurrent.MonthlyRecurrence.Week > 0 && objRecurrent.MonthlyRecurrence.Week < 6)
                                               rdoRecurPattern.Instance = objRecurrent.MonthlyRecurrence.Week;

                                           while (DiskFullContinue)
                                           {
                                               try
                                               {
                                                   rdoAppointmentItem.Save();
                                                   isDone = true;
                                                   break;
                                               }
                                               catch (Exception ex1)
                                               {
                                                   if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                                   {
                                                       //Call Drive full
                                                       RaiseOnExportDriveFull();
                                                   }
                                                   else
                                                   {
                                                       m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                                       isDone = false;
                                                       break;
                                                   }
                                                   isDone = false;
                                               }
                                           }
                                       }
                                       catch (Exception ex)
                                       {
                                           // Errors in the relative monthly case are logged with
                                           // this label, and because the save is inside the same
                                           // try, the item is not saved.
                                           m_objLogFile.LogError(CLASS_NAME, methodName, " Exception(relative) :" + ex);
                                       }
                                   }
                               }
                               break;

                           case TORTEZA.SysMessagingItems.RecType.YEARLY:
                               if (objAppoInfo.RecurrenceObject.YearlyRecurrence != null)
                               {
                                   // The type is set to yearly first and is then kept as yearly or
                                   // changed to year-nth, depending on the subtype. The end-date
                                   // handling here runs before that choice. The yearly settings
                                   // have no try, so errors go to the outer catch without a save.
                                   rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceYearly;
                                   if (objRecurrent.YearlyRecurrence.Interval > 0)
                                       rdoRecurPattern.Interval = objRecurrent.YearlyRecurrence.Interval;
                                   if (objRecurrent.YearlyRecurrence.Occurrence > 0 && objRecurrent.YearlyRecurrence.Occurrence < 1000)
                                       rdoRecurPattern.Occurrences = objRecurrent.YearlyRecurrence.Occurrence;
                                   if (objRecurrent.RecurrenceStartDate != System.DateTime.MinValue && objRecurrent.RecurrenceStartDate != System.DateTime.MaxValue)
                                       rdoRecurPattern.PatternStartDate = objRecurrent.RecurrenceStartDate;
                                   if (objRecurrent.YearlyRecurrence.EndBy)
                                   {
                                       if (objRecurrent.RecurrenceEndDate != System.DateTime.MinValue && objRecurrent.RecurrenceEndDate != System.DateTime.MaxValue)
                                       {
                                           if (objRecurrent.RecurrenceEndDate == objRecurrent.RecurrenceStartDate)
                                               rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate.AddMilliseconds(1);
                                           else
                                               rdoRecurPattern.PatternEndDate = objRecurrent.RecurrenceEndDate;
                                       }
                                   }
                                   else if (objRecurrent.YearlyRecurrence.NoEndDate)
                                   {
                                       rdoRecurPattern.NoEndDate = true;
                                   }
                                   else if (objRecurrent.YearlyRecurrence.EndAfter)
                                   {
                                       rdoRecurPattern.PatternEndKind = rdoRecurrenceEndKind.rdoEndAfterN;
                                   }

                                   // YearMonOfYearSpecified keeps a fixed month each year. A
                                   // MonthOfYearEnum outside 1 to 12 leaves MonthOfYear unchanged.
                                   if (objRecurrent.YearlyRecurrence.RecSubType == TORTEZA.SysMessagingItems.RecSubType.YearMonOfYearSpecified)
                                   {
                                       // Month 
                                       rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceYearly;
                                       if (objRecurrent.YearlyRecurrence.MonthOfYearEnum > 0 && objRecurrent.YearlyRecurrence.MonthOfYearEnum <= 12)
                                           rdoRecurPattern.MonthOfYear = (int)objRecurrent.YearlyRecurrence.MonthOfYearEnum;
                                   }
                                   else
                                   {
                                       // weeknum starts at 1, so a WeekEnum value not listed in
                                       // the switch gives the first week. The value last maps to
                                       // 5.
                                       int weeknum = 1;
                                       // Ending Interval Week  WeekDays
                                       rdoRecurPattern.RecurrenceType = rdoRecurrenceType.rdoRecurrenceYearNth;
                                       switch (objRecurrent.YearlyRecurrence.WeekEnum)
                                       {
                                           case TORTEZA.SysMessagingItems.Weeks.first:
                                               weeknum = 1;
                                               break;
                                           case TORTEZA.SysMessagingItems.Weeks.second:
                                               weeknum = 2;
                                               break;
                                           case TORTEZA.SysMessagingItems.Weeks.third:
                                               weeknum = 3;
                                               break;
                                           case TORTEZA.SysMessagingItems.Weeks.fourth:
                                               weeknum = 4;
                                               break;
                                           case TORTEZA.SysMessagingItems.Weeks.last:
                                               weeknum = 5;
                                               break;
                                       }
                                       // Instance receives the 1 to 5 value chosen above;
                                       // Convert.ToInt32 returns an int argument unchanged.
                                       rdoRecurPattern.Instance = Convert.ToInt32(weeknum);

                                       // A single day, or the Weekday, Weekend or Day group mask,
                                       // replaces the whole day mask. A WeekDaysEnum value not
                                       // listed leaves the mask as it was.
                                       switch (objRecurrent.YearlyRecurrence.WeekDaysEnum)
                                       {
                                           case TORTEZA.SysMessagingItems.WeekDays.Monday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowMonday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Tuesday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowTuesday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Wednesday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowWednesday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Thursday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowThursday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Friday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowFriday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Saturday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowSaturday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Sunday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowSunday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Weekday:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowWeekday;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Weekend:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowWeekend;
                                               break;
                                           case TORTEZA.SysMessagingItems.WeekDays.Day:
                                               rdoRecurPattern.DayOfWeekMask = (int)rdoDaysOfWeek.dowDayOfMonth;
                                               break;
                                       }
                                   }

                                   // Reached only when YearlyRecurrence is non-null and every
                                   // yearly setting above succeeded.
                                   while (DiskFullContinue)
                                   {
                                       try
                                       {
                                           rdoAppointmentItem.Save();
                                           isDone = true;
                                           break;
                                       }
                                       catch (Exception ex1)
                                       {
                                           if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                           {
                                               //Call Drive full
                                               RaiseOnExportDriveFull();
                                           }
                                           else
                                           {
                                               m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                               isDone = false;
                                               break;
                                           }
                                           isDone = false;
                                       }
                                   }
                               }
                               break;
                           // RECURSNONE saves the item without changing the pattern object fetched
                           // above.
                           case TORTEZA.SysMessagingItems.RecType.RECURSNONE:
                               while (DiskFullContinue)
                               {
                                   try
                                   {
                                       rdoAppointmentItem.Save();
                                       isDone = true;
                                       break;
                                   }
                                   catch (Exception ex1)
                                   {
                                       if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                       {
                                           //Call Drive full
                                           RaiseOnExportDriveFull();
                                       }
                                       else
                                       {
                                           m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                           isDone = false;
                                           break;
                                       }
                                       isDone = false;
                                   }
                               }
                               break;
                       }
                       // The pattern wrapper is released once, after the switch, whichever case
                       // ran.
                       if (rdoRecurPattern != null)
                       {
                           Marshal.ReleaseComObject(rdoRecurPattern);
                           rdoRecurPattern = null;
                       }
                   }
                   else
                   {
                       // A recurring item with neither a recurrence state nor a recurrence object
                       // is saved with only its copied properties and attachments.
                       while (DiskFullContinue)
                       {
                           try
                           {
                               rdoAppointmentItem.Save();
                               isDone = true;
                               break;
                           }
                           catch (Exception ex1)
                           {
                               if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                               {
                                   //Call Drive full
                                   RaiseOnExportDriveFull();
                               }
                               else
                               {
                                   m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                                   isDone = false;
                                   break;
                               }
                               isDone = false;
                           }
                       }
                   }
               }
               else
               {
                   // Items that are not recurring are saved here, and no recurrence property is
                   // written for them.
                   while (DiskFullContinue)
                   {
                       try
                       {
                           rdoAppointmentItem.Save();
                           isDone = true;
                           break;
                       }
                       catch (Exception ex1)
                       {
                           if (ex1.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                           {
                               //Call Drive full
                               RaiseOnExportDriveFull();
                           }
                           else
                           {
                               m_objLogFile.LogError(CLASS_NAME, methodName, ex1);
                               isDone = false;
                               break;
                           }
                           isDone = false;
                       }
                   }
               }
           }
           catch (Exception ex)
           {
               // Every exception that reaches this handler sets the result to false, including
               // errors from creating the item and from the unguarded recurrence settings.
               isDone = false;
               m_objLogFile.LogError(CLASS_NAME, methodName, " Exception :" + ex);
           }
           finally
           {
               // The appointment wrapper is released on every exit, whether or not the item was
               // saved.
               if (rdoAppointmentItem != null)
               {
                   Marshal.ReleaseComObject(rdoAppointmentItem);
                   rdoAppointmentItem = null;
               }
               // rdoFolder is the same wrapper the caller passed as p_RdoFolder, so this release
               // also lowers the caller's count on it. A caller should not use that reference
               // afterwards unless it holds a count of its own.
               if (rdoFolder != null)
               {
                   Marshal.ReleaseComObject(rdoFolder);
                   rdoFolder = null;
               }

           }
           // The flag reflects the last save attempt or the outer exception, not whether every
           // property and attachment was copied.
           return isDone;
       }
    }
}
