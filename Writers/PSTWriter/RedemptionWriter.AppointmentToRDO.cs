/*
 * Copies an appointment from the program's own messaging model onto an existing Redemption
 * appointment object, one property at a time. It returns true on success, and false on null input
 * or an unexpected failure. The single method fills the target in place in this order: it forces
 * the meeting status, writes attachments through temporary files, sets plain properties, adds
 * recipients and classifies them by attendee list, then writes extended properties through
 * set_Fields. Most source values are written only when they look set: strings must be non-empty,
 * numbers must fall in a range, booleans must be true and dates must differ from a 1/1/4500
 * sentinel. The target item itself is never saved here; only its attachments are.
 */
using System;
using Redemption;


namespace PSTWriter
{
	public partial class RedemptionWriter : PSTWriter
	{
		/// <summary>
		/// rdoAppObj is passed by ref but never reassigned, so the caller's object is filled in
		/// place. When false comes back after a failure, whatever was written before the failure
		/// remains on the target.
		/// </summary>
		public bool AppointmentItemToRDOAppt(TORTEZA.SysMessagingItems.AppointmentItem apptItem, ref RDOAppointmentItem rdoAppObj)
		{
			// Both objects must exist; otherwise nothing is written and false is returned.
			if (apptItem == null || rdoAppObj == null) {
				return false;
			}

			try
			{
				// The target is always marked as a meeting, whatever the source holds.
				rdoAppObj.MeetingStatus = rdoMeetingStatus.olMeeting;
		
				// Boolean flags like this one are copied only when true, so a false source value
				// leaves the target's existing value alone rather than clearing it.
				if (apptItem.AllDayEvent)
					rdoAppObj.AllDayEvent = apptItem.AllDayEvent;
		
				if (apptItem.AlternateRecipientAllowed)
					rdoAppObj.AlternateRecipientAllowed = apptItem.AlternateRecipientAllowed;
		
				if (apptItem.Attachments != null && apptItem.Attachments.Count > 0)
				{
					// These are declared outside the loop and reset in finally on every pass, so
					// each attachment starts with null COM references.
					RDOAttachment rdoAttachObj = null;
					RDOAttachments rdoAttachments = null;
					int iHiddenAttCnt = 0;
					string strAttachSavePath = string.Empty;
					foreach (TORTEZA.SysMessagingItems.Attachment attachObj in (apptItem.Attachments))
					{
						try
						{
							// There are three cases. A regular attachment with no bytes is
							// skipped. An embedded one carrying a message goes to
							// MapToRDOEmbeddedAttachmentObject. Everything else, including an
							// embedded entry whose EmbeddedMessage is null, is written to a
							// temporary file and added by value.
							if (attachObj.IsEmbeded != true && attachObj.AsArray == null)
								continue;
							else if (attachObj.IsEmbeded == true && attachObj.EmbeddedMessage != null)
							{
								object objAppt = rdoAppObj;
								// The target is boxed into an object for the ref parameter.
								// rdoAttachObj is also passed by ref, so whatever the helper
								// leaves in it is released in finally.
								MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.appointmentitem", ref objAppt, ref rdoAttachObj, attachObj);
								continue;
							}
							// The file at the returned path only has to exist until Add reads it;
							// finally deletes it at the end of this pass.
							strAttachSavePath = SaveAttachToFile(strAttachSavePath, attachObj);
							rdoAttachments = rdoAppObj.Attachments;
							rdoAttachObj = rdoAttachments.Add(strAttachSavePath, rdoAttachmentType.olByValue,
						attachObj.Position, attachObj.FileName);
							if (!string.IsNullOrEmpty(attachObj.ContentID) == true)
							{
								rdoAttachObj.set_Fields(0x3712001E, attachObj.ContentID);
								// An attachment with a content ID is hidden when there is no HTML
								// body to check, or when the HTML body contains that ID, e.g. an
								// image referenced as cid:img1. One whose ID the HTML does not
								// contain stays visible.
								if (apptItem.HTMLBody == null || (apptItem.HTMLBody != null && apptItem.HTMLBody.IndexOf(attachObj.ContentID) != -1))
								{
									rdoAttachObj.Hidden = true;
									iHiddenAttCnt = iHiddenAttCnt + 1;
								}
							}
							// Each attachment is saved on its own, as soon as it is filled in.
							rdoAttachObj.Save();
						}
						catch (Exception Ex)
						{
							// A failure on one attachment is logged and the loop moves on, so the
							// appointment still receives the remaining attachments.
							m_objLogFile.LogInformation("In Attachment loop");
							m_objLogFile.LogInformation(Ex.Message);
							m_objLogFile.LogInformation(Ex.StackTrace);
						}
						finally
						{
							// Release happens on success and on failure alike. Nulling the
							// variables afterwards keeps the next pass from releasing the same
							// objects a second time.
							if (rdoAttachObj != null)
								Marshal.ReleaseComObject(rdoAttachObj);
							if (rdoAttachments != null)
								Marshal.ReleaseComObject(rdoAttachments);
							rdoAttachments = null;
							rdoAttachObj = null;
							if (!string.IsNullOrEmpty(strAttachSavePath))
								if (System.IO.File.Exists(strAttachSavePath) == true)
									System.IO.File.Delete(strAttachSavePath);
						}
					}

					try
					{
						// This is set to true only when every source attachment reached the hidden
						// branch. Skipped, embedded and visible entries still count in
						// Attachments.Count, so 3 attachments with 2 hidden leave the field unset.
						// A failure writing it is ignored.
						if (iHiddenAttCnt == apptItem.Attachments.Count)
							rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
					}
					catch (Exception)
					{
					}
				}
				if (apptItem.AutoForwarded)
					rdoAppObj.AutoForwarded = apptItem.AutoForwarded;
		
				if (!string.IsNullOrEmpty(apptItem.BillingInformation))
					rdoAppObj.BillingInformation = apptItem.BillingInformation;
		
				if (!string.IsNullOrEmpty(apptItem.Body))
					rdoAppObj.Body = apptItem.Body;
		
				// Only values 1 through 3 are copied; 0, or anything from 4 up, leaves the
				// target's body format unchanged.
				if (apptItem.BodyFormat > 0 && apptItem.BodyFormat < 4)
					rdoAppObj.BodyFormat = apptItem.BodyFormat;
		
				// BusyStatus must be 1 to 3 before it is cast to rdoBusyStatus; 0 is skipped like
				// any out-of-range value.
				if (apptItem.BusyStatus > 0 && apptItem.BusyStatus < 4)
					rdoAppObj.BusyStatus = (rdoBusyStatus)apptItem.BusyStatus;
		
				if (!string.IsNullOrEmpty(apptItem.Categories))
					rdoAppObj.Categories = apptItem.Categories;
		
				if (!string.IsNullOrEmpty(apptItem.Companies))
					rdoAppObj.Companies = apptItem.Companies;
		
				if (apptItem.ConferenceServerAllowExternal)
					rdoAppObj.ConferenceServerAllowExternal = apptItem.ConferenceServerAllowExternal;
		
				if (!string.IsNullOrEmpty(apptItem.ConferenceServerPassword))
					rdoAppObj.ConferenceServerPassword = apptItem.ConferenceServerPassword;
		
				if (!string.IsNullOrEmpty(apptItem.ConversationTopic))
					rdoAppObj.ConversationTopic = apptItem.ConversationTopic;
		
				// Midnight on 1/1/4500 serves as the not-set marker for every date in this method,
				// and a date equal to it is skipped. Each comparison parses the string again.
				if (apptItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.DeferredDeliveryTime = apptItem.DeferredDeliveryTime;
		
				if (apptItem.DeleteAfterSubmit)
					rdoAppObj.DeleteAfterSubmit = apptItem.DeleteAfterSubmit;
		
				if (apptItem.DownloadPictures)
					rdoAppObj.DownloadPictures = apptItem.DownloadPictures;
		
				if (apptItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.ExpiryTime = apptItem.ExpiryTime;
		
				if (apptItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.FlagDueBy = apptItem.FlagDueBy;
		
				// FlagIcon is copied only for values 1 through 6, while FlagStatus below accepts
				// any positive value.
				if (apptItem.FlagIcon > 0 && apptItem.FlagIcon <= 6)
					rdoAppObj.FlagIcon = apptItem.FlagIcon;
		
				if (!string.IsNullOrEmpty(apptItem.FlagRequest))
					rdoAppObj.FlagRequest = apptItem.FlagRequest;
		
				if (apptItem.FlagStatus > 0)
					rdoAppObj.FlagStatus = apptItem.FlagStatus;
		
				if (apptItem.ForceUpdateToAllAttendees)
					rdoAppObj.ForceUpdateToAllAttendees = apptItem.ForceUpdateToAllAttendees;
		
				if (!string.IsNullOrEmpty(apptItem.GlobalAppointmentID))
					rdoAppObj.GlobalAppointmentID = apptItem.GlobalAppointmentID;
		
				if (apptItem.HidePaperClip)
					rdoAppObj.HidePaperClip = apptItem.HidePaperClip;
		
				if (!string.IsNullOrEmpty(apptItem.HTMLBody))
					rdoAppObj.HTMLBody = apptItem.HTMLBody;
		
				// The range includes 0 here, so a zero importance is written, unlike the zero
				// checks on the fields around it.
				if (apptItem.Importance >= 0 && apptItem.Importance <= 2)
					rdoAppObj.Importance = apptItem.Importance;
		
				if (apptItem.InternetCodepage > 0)
					rdoAppObj.InternetCodepage = apptItem.InternetCodepage;
		
				if (apptItem.IsOnlineMeeting)
					rdoAppObj.IsOnlineMeeting = apptItem.IsOnlineMeeting;
		
				if (!string.IsNullOrEmpty(apptItem.Location))
					rdoAppObj.Location = apptItem.Location;
		
				if (!string.IsNullOrEmpty(apptItem.MeetingWorkspaceURL))
					rdoAppObj.MeetingWorkspaceURL = apptItem.MeetingWorkspaceURL;
				// Whatever the source's class, the target ends with IPM.Appointment. The source
				// value is copied only when it already equals that string, and the literal is
				// written otherwise.
				if (!string.IsNullOrEmpty(apptItem.MessageClass) && "IPM.Appointment" == apptItem.MessageClass)
					rdoAppObj.MessageClass = apptItem.MessageClass;
				else
					rdoAppObj.MessageClass = "IPM.Appointment";
		
				if (!string.IsNullOrEmpty(apptItem.Mileage))
					rdoAppObj.Mileage = apptItem.Mileage;
		
				if (apptItem.NetMeetingAutoStart)
					rdoAppObj.NetMeetingAutoStart = apptItem.NetMeetingAutoStart;
		
				if (!string.IsNullOrEmpty(apptItem.NetMeetingDocPathName))
					rdoAppObj.NetMeetingDocPathName = apptItem.NetMeetingDocPathName;
		
				if (!string.IsNullOrEmpty(apptItem.NetMeetingOrganizerAlias))
					rdoAppObj.NetMeetingOrganizerAlias = apptItem.NetMeetingOrganizerAlias;
		
				if (!string.IsNullOrEmpty(apptItem.NetMeetingServer))
					rdoAppObj.NetMeetingServer = apptItem.NetMeetingServer;
		
				if (!string.IsNullOrEmpty(apptItem.NetShowURL))
					rdoAppObj.NetShowURL = apptItem.NetShowURL;
		
				if (apptItem.NoAging)
					rdoAppObj.NoAging = apptItem.NoAging;
		
				if (apptItem.OriginatorDeliveryReportRequested)
					rdoAppObj.OriginatorDeliveryReportRequested = apptItem.OriginatorDeliveryReportRequested;
		
				if (apptItem.ReadReceiptRequested)
					rdoAppObj.ReadReceiptRequested = apptItem.ReadReceiptRequested;
		
				if (!string.IsNullOrEmpty(apptItem.ReceivedByName))
					rdoAppObj.ReceivedByName = apptItem.ReceivedByName;
		
				if (!string.IsNullOrEmpty(apptItem.ReceivedOnBehalfOfName))
					rdoAppObj.ReceivedOnBehalfOfName = apptItem.ReceivedOnBehalfOfName;
		
				if (apptItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.ReceivedTime = apptItem.ReceivedTime;
		
				if (apptItem.RecipientReassignmentProhibited)
					rdoAppObj.RecipientReassignmentProhibited = apptItem.RecipientReassignmentProhibited;
		
				// Recipients have their own try with an empty catch. A failure anywhere, such as
				// long.Parse on a non-numeric flags string, silently abandons the remaining
				// recipients and skips ResolveAll, while the rest of the appointment is still
				// written.
				try
				{
					if (apptItem.Recipients != null)
					{ 
						int iCount;
						long flags = 0;
						long reqType = -1;
						for (iCount = 0; iCount < apptItem.Recipients.Count; iCount++)
						{
							// Each entry must be a DistListEntry; any other type makes the cast
							// throw, which ends the loop through the catch below.
							TORTEZA.SysMessagingItems.DistListEntry listItem = (TORTEZA.SysMessagingItems.DistListEntry)apptItem.Recipients[iCount];
		
							flags = long.Parse(listItem.flags);
							// Recipient collections are 1-based, so iCount+1 addresses the entry
							// just added only while the target held no recipients before the loop.
							// For example, the first source entry, with iCount 0, is read back as
							// Recipients[1].
							rdoAppObj.Recipients.Add(listItem.Name);
							rdoAppObj.Recipients[iCount+1].Address = listItem.EmailID;
							// When the bit with value 2 is set in the parsed flags, the flags
							// themselves are stored on the recipient along with address, type and
							// entry ID, written without null checks. No attendee type is assigned
							// in this branch. For example, flags "3" takes this branch and "4"
							// does not.
							if ((flags & 2) == 2)
							{
								rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FFD0003", flags);
								rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3003001E", listItem.EmailID);
								rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3002000A", listItem.Type);
								rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FF70102", listItem.EntryID);
							}
							else
							{
								// The attendee type comes from substring searches for the name in
								// the required, optional and resource lists, checked in that
								// order: 1, 2 or 3, or -1 when the name is in none. A name present
								// in both the required and optional lists gets 1. Because IndexOf
								// matches substrings, "Ann" is also found in a list holding
								// "Anna".
								if (apptItem.RequiredAttendees != null && apptItem.RequiredAttendees.IndexOf(listItem.Name) != -1)
									reqType = 1;
								else if (apptItem.OptionalAttendees != null && apptItem.OptionalAttendees.IndexOf(listItem.Name) != -1)
									reqType = 2;
								else if (apptItem.Resources != null && apptItem.Resources.IndexOf(listItem.Name) != -1)
									reqType = 3;
								else
									reqType = -1;
								rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x0C150003", reqType);
								// In this branch each address field is written only when the
								// source value is non-null.
								if (listItem.EmailID != null)
									rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3003001E", listItem.EmailID);
								if (listItem.Type != null)
									rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3002000A", listItem.Type);
								if (listItem.EntryID != null)
									rdoAppObj.Recipients[iCount+1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FF70102", listItem.EntryID);
							}
						}

						// Resolution runs once, after every recipient has been added.
						rdoAppObj.Recipients.ResolveAll(false);
					}
				}
				catch (Exception)
				{
				}
		
				if (apptItem.ReminderMinutesBeforeStart > 0)
					rdoAppObj.ReminderMinutesBeforeStart = apptItem.ReminderMinutesBeforeStart;
		
				if (apptItem.ReminderOverrideDefault)
					rdoAppObj.ReminderOverrideDefault = apptItem.ReminderOverrideDefault;
		
				if (apptItem.ReminderPlaySound)
					rdoAppObj.ReminderPlaySound = apptItem.ReminderPlaySound;
		
				// Unlike the other booleans, ReminderSet is always written, so a false source
				// clears a reminder the target may already have.
				if (apptItem.ReminderSet)
					rdoAppObj.ReminderSet = true;
				else
					rdoAppObj.ReminderSet = false;
		
				if (!string.IsNullOrEmpty(apptItem.ReminderSoundFile))
					rdoAppObj.ReminderSoundFile = apptItem.ReminderSoundFile;
		
				if (apptItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.ReminderTime = apptItem.ReminderTime;
		
				if (apptItem.ReplyTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.ReplyTime = apptItem.ReplyTime;
		
				if (apptItem.ResponseRequested)
					rdoAppObj.ResponseRequested = apptItem.ResponseRequested;
		
				if (!string.IsNullOrEmpty(apptItem.RTFBody))
					rdoAppObj.RTFBody = apptItem.RTFBody;
		
				if (apptItem.SendAsICal)
					rdoAppObj.SendAsICal = apptItem.SendAsICal;
		
				if (!string.IsNullOrEmpty(apptItem.SenderEmailAddress))
					rdoAppObj.SenderEmailAddress = apptItem.SenderEmailAddress;
		
				if (!string.IsNullOrEmpty(apptItem.SenderEmailType))
					rdoAppObj.SenderEmailType = apptItem.SenderEmailType;
		
				if (!string.IsNullOrEmpty(apptItem.SenderEntryID))
					rdoAppObj.SenderEntryID = apptItem.SenderEntryID;
		
				if (!string.IsNullOrEmpty(apptItem.SenderName))
					rdoAppObj.SenderName = apptItem.SenderName;
		
				// Sensitivity accepts 0 through 3, so 0 is written.
				if (apptItem.Sensitivity >= 0 && apptItem.Sensitivity < 4)
					rdoAppObj.Sensitivity = apptItem.Sensitivity;
		
				if (apptItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.SentOn = apptItem.SentOn;
		
				if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEmailAddress))
					rdoAppObj.SentOnBehalfOfEmailAddress = apptItem.SentOnBehalfOfEmailAddress;
		
				if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEmailType))
					rdoAppObj.SentOnBehalfOfEmailType = apptItem.SentOnBehalfOfEmailType;
		
				if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEntryID))
					rdoAppObj.SentOnBehalfOfEntryID = apptItem.SentOnBehalfOfEntryID;
		
				if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfName))
					rdoAppObj.SentOnBehalfOfName = apptItem.SentOnBehalfOfName;
		
				// Duration is written only when positive, and before Start and End.
				if (apptItem.Duration > 0)
					rdoAppObj.Duration = apptItem.Duration;
		
				if (apptItem.Start != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.Start = apptItem.Start;
		
				if (apptItem.End != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.End = apptItem.End;
		
				if (!string.IsNullOrEmpty(apptItem.Subject))
					rdoAppObj.Subject = apptItem.Subject;

				// UnRead is always copied, with no check.
				rdoAppObj.UnRead = apptItem.UnRead;
		
				if (!string.IsNullOrEmpty(apptItem.VotingOptions))
					rdoAppObj.VotingOptions = apptItem.VotingOptions;
		
				if (!string.IsNullOrEmpty(apptItem.VotingResponse))
					rdoAppObj.VotingResponse = apptItem.VotingResponse;
		
				// Flags is always written, and outside any inner try. If this write throws, the
				// outer catch logs it, skips every extended property below and returns false.
				rdoAppObj.set_Fields(0x0E070003, (long)apptItem.Flags);
		
				// Each extended property from here on has its own try with an empty catch. One
				// property the store rejects does not stop the ones after it, and the failure is
				// not logged.
				try
				{
					if (apptItem.MeetingRequestWasSent)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B", apptItem.MeetingRequestWasSent);
				}
				catch (Exception)
				{
				}
				try
				{
					 // ApptColor is accepted only from 1 to 10.
					 if (apptItem.ApptColor > 0 && apptItem.ApptColor <= 10)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82140003", apptItem.ApptColor);
				}
				catch (Exception)
				{
				}
				try
				{
					// IntendedBusyStatus accepts 1 to 4, one value wider than the BusyStatus check
					// above.
					if (apptItem.IntendedBusyStatus > 0 && apptItem.IntendedBusyStatus <= 4)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82240003", apptItem.IntendedBusyStatus);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.ApptCounterProposalDuration > 0)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82560003", apptItem.ApptCounterProposalDuration);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.ApptAuxFlags > 0)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82070003", apptItem.ApptAuxFlags);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.ApptCounterProposal)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8257000B", apptItem.ApptCounterProposal);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.ApptProposalNum > 0)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82590003", apptItem.ApptProposalNum);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.AllowNewTimeProposal)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/825A000B", apptItem.AllowNewTimeProposal);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.IsRecurring)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", apptItem.IsRecurring);
				}
				catch (Exception)
				{
				}
				try
				{
					// RecurrenceType is written only when positive, and independently of
					// IsRecurring above; either can be written without the other.
					if (apptItem.RecurrenceType > 0)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", apptItem.RecurrenceType);
				}
				catch (Exception)
				{
				}
				try
				{
					if (!string.IsNullOrEmpty(apptItem.RecurrenceString))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F", apptItem.RecurrenceString);
				}
				catch (Exception)
				{
				}
				try
				{
					if (!string.IsNullOrEmpty(apptItem.RecurrenceState))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102", apptItem.RecurrenceState);
				}
				catch (Exception)
				{
				}
				try
				{
					if (!string.IsNullOrEmpty(apptItem.TimeZone))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8234001F", apptItem.TimeZone);
				}
				catch (Exception)
				{
				}
				try
				{
					// The clip dates use the same 4500 sentinel as the plain date properties.
					if (apptItem.ClipStart != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82350040", apptItem.ClipStart);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.ClipEnd != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82360040", apptItem.ClipEnd);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.AutoStartWhen > 0)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82450003", apptItem.AutoStartWhen);
				}
				catch (Exception)
				{
				}
				try
				{
					// CommonStart and CommonEnd are written under the same sentinel test, each on
					// its own, so one can be set without the other.
					if (apptItem.CommonStart != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85160040", apptItem.CommonStart);
				}
				catch (Exception)
				{
				}
				try
				{
					if (apptItem.CommonEnd != DateTime.Parse("1/1/4500 12:00:00 AM"))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85170040", apptItem.CommonEnd);
				}
				catch (Exception)
				{
				}
				try
				{
					// TaskMode and the Contacts string below follow the same pattern: positive or
					// non-empty values only, with failures ignored.
					if (apptItem.TaskMode > 0)
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85180003", apptItem.TaskMode);
				}
				catch (Exception)
				{
				}
				try
				{
					if (!string.IsNullOrEmpty(apptItem.Contacts))
					rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", apptItem.Contacts);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception Ex)
			{
				// The message and stack trace are logged, and false is returned. Properties
				// already written stay on the target.
				m_objLogFile.LogInformation(Ex.Message);
				m_objLogFile.LogInformation(Ex.StackTrace);
				return false;
			}
		
			// True means no exception reached the outer catch. Failures swallowed in the
			// attachment loop, the recipient block or the inner try blocks still end here with
			// true.
			return true;
		}
	}
}
