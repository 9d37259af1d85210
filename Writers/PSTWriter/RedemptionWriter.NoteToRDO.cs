/*
 * Copies a NoteItem onto a Redemption RDONoteItem so it can be written out as a sticky note. After
 * a null check, each attachment is saved to a file, added to the target by value, hidden if it is
 * referenced by content ID, and then its COM objects are released and the file is deleted. Scalar
 * properties are copied only when they pass value or sentinel checks, so other values leave the
 * target as it was. The message class is forced to the sticky-note class, and the flags and
 * contacts are written as raw MAPI fields.
 */
using TORTEZA.SysMessagingItems;
using Redemption;
using System;
using System.Runtime.InteropServices;
using Logger;

namespace PSTWriter
{
public partial class RedemptionWriter:PSTWriter
{

/// <summary>
/// Returns false on null input or on any exception outside the attachment loop, and true otherwise.
/// On false the target may already be partly filled. Each attachment is saved here, but rdoNoteObj
/// itself is never saved.
/// </summary>
public bool NoteItemToRDONote(NoteItem noteItem, ref RDONoteItem rdoNoteObj) {
if ((noteItem == null) || (rdoNoteObj == null)) {
return false;
}

try {
// Boolean sources are copied only when true, so a false source leaves the target's current value
// in place.
if (noteItem.AlternateRecipientAllowed) {
rdoNoteObj.AlternateRecipientAllowed = noteItem.AlternateRecipientAllowed;
}

if (
(noteItem.Attachments != null) &&
(noteItem.Attachments.Count > 0)) {
// These are declared outside the loop so the finally block can reach them. The path from one pass
// is handed to SaveAttachToFile on the next pass.
var attFullName = string.Empty;
RDOAttachment iAtt = null;
RDOAttachments attachments = null;
var numInlineImages = 0;
foreach (Attachment attachment in noteItem.Attachments) {
try {
attFullName = SaveAttachToFile(attFullName, attachment);
attachments = rdoNoteObj.Attachments;
iAtt = attachments.Add(attFullName,
rdoAttachmentType.olByValue, attachment.Position, attachment.FileName);

if (!string.IsNullOrEmpty(attachment.ContentID)) {
// 0x3712001E is the MAPI attachment content-ID property, stored as an 8-bit string.
iAtt.set_Fields(0x3712001E, attachment.ContentID);

// An attachment with a content ID is hidden either when there is no HTML body or when the HTML
// body contains that ID. For example, an ID of "img1" that appears in the HTML marks the
// attachment as inline.
if (noteItem.HTMLBody == null ||
(noteItem.HTMLBody != null && noteItem.HTMLBody.IndexOf(attachment.ContentID) != -1)) {
iAtt.Hidden = true;
numInlineImages++;
}
}

iAtt.Save();
}
catch (Exception ex) {
m_objLogFile.LogInformation("In Attachment loop");
m_objLogFile.LogInformation(ex.Message);
m_objLogFile.LogInformation(ex.StackTrace);
// A failed attachment is logged and skipped, and the rest of the note is still converted. The
// finally block runs either way.
continue;
}
finally {
// Releasing the objects here frees them even when Add or Save throws. Setting iAtt back to null
// stops a later pass that fails before Add from releasing the same object twice.
if (iAtt != null) {
Marshal.ReleaseComObject(iAtt);
iAtt = null;
}
if (attachments != null) {
Marshal.ReleaseComObject(attachments);
}
attachments = null;

// The file for each attachment is removed after every pass, whether or not the add succeeded.
if (!string.IsNullOrEmpty(attFullName) && System.IO.File.Exists(attFullName))
System.IO.File.Delete(attFullName);
}
}
}

if (noteItem.AutoForwarded) {
rdoNoteObj.AutoForwarded = noteItem.AutoForwarded;
}
if (!string.IsNullOrEmpty(noteItem.BCC)) {
rdoNoteObj.BCC = noteItem.BCC;
}
if (!string.IsNullOrEmpty(noteItem.BillingInformation)) {
rdoNoteObj.BillingInformation = noteItem.BillingInformation;
}
if (!string.IsNullOrEmpty(noteItem.Body)) {
rdoNoteObj.Body = noteItem.Body;
}
// Only body formats 1 through 3 are accepted, and any other value is skipped.
if (noteItem.BodyFormat > 0 && noteItem.BodyFormat < 4) {
rdoNoteObj.BodyFormat = noteItem.BodyFormat;
}
if (!string.IsNullOrEmpty(noteItem.Categories)) {
rdoNoteObj.Categories = noteItem.Categories;
}
if (!string.IsNullOrEmpty(noteItem.CC)) {
rdoNoteObj.CC = noteItem.CC;
}
// Any value of zero or above is cast straight to rdoNoteColor without checking it against the
// enum's range.
if (noteItem.Color >= 0) {
rdoNoteObj.Color = (rdoNoteColor)noteItem.Color;
}
if (!string.IsNullOrEmpty(noteItem.Companies)) {
rdoNoteObj.Companies = noteItem.Companies;
}
if (!string.IsNullOrEmpty(noteItem.ConversationTopic)) {
rdoNoteObj.ConversationTopic = noteItem.ConversationTopic;
}
// A date of 1 January 4500 at midnight means "not set" here. The same test guards every date
// property below.
if (noteItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM")) {
rdoNoteObj.DeferredDeliveryTime = noteItem.DeferredDeliveryTime;
}
if (noteItem.DeleteAfterSubmit) {
rdoNoteObj.DeleteAfterSubmit = noteItem.DeleteAfterSubmit;
}
if (noteItem.DownloadPictures) {
rdoNoteObj.DownloadPictures = noteItem.DownloadPictures;
}
if (noteItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM")) {
rdoNoteObj.ExpiryTime = noteItem.ExpiryTime;
}
if (noteItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM")) {
rdoNoteObj.FlagDueBy = noteItem.FlagDueBy;
}
// Flag icons 1 through 6 are copied, while 0 and values outside that range are ignored.
if (noteItem.FlagIcon > 0 && noteItem.FlagIcon <= 6) {
rdoNoteObj.FlagIcon = noteItem.FlagIcon;
}
if (!string.IsNullOrEmpty(noteItem.FlagRequest)) {
rdoNoteObj.FlagRequest = noteItem.FlagRequest;
}
if (noteItem.FlagStatus > 0) {
rdoNoteObj.FlagStatus = noteItem.FlagStatus;
}
if (noteItem.Height > 0) {
rdoNoteObj.Height = noteItem.Height;
}
if (noteItem.HidePaperClip) {
rdoNoteObj.HidePaperClip = noteItem.HidePaperClip;
}

if (!string.IsNullOrEmpty(noteItem.HTMLBody)) {
rdoNoteObj.HTMLBody = noteItem.HTMLBody;
}
// Importance is copied only within 0 to 2.
if (noteItem.Importance >= 0 && noteItem.Importance <= 2) {
rdoNoteObj.Importance = noteItem.Importance;
}
if (noteItem.InternetCodepage > 0) {
rdoNoteObj.InternetCodepage = noteItem.InternetCodepage;
}

if (noteItem.Left > 0) {
rdoNoteObj.Left = noteItem.Left;
}
// The target always ends up as "IPM.StickyNote". A source class of "IPM.Note" or an empty class
// falls into the else branch and gets the same value.
if (!string.IsNullOrEmpty(noteItem.MessageClass) && "IPM.StickyNote" == noteItem.MessageClass) {
rdoNoteObj.MessageClass = noteItem.MessageClass;
}
else {
rdoNoteObj.MessageClass = "IPM.StickyNote";
}
if (!string.IsNullOrEmpty(noteItem.Mileage)) {
rdoNoteObj.Mileage = noteItem.Mileage;
}
if (noteItem.NoAging) {
rdoNoteObj.NoAging = noteItem.NoAging;
}
if (noteItem.OriginatorDeliveryReportRequested) {
rdoNoteObj.OriginatorDeliveryReportRequested = noteItem.OriginatorDeliveryReportRequested;
}
if (noteItem.ReadReceiptRequested) {
rdoNoteObj.ReadReceiptRequested = noteItem.ReadReceiptRequested;
}
if (!string.IsNullOrEmpty(noteItem.ReceivedByEntryID)) {
rdoNoteObj.ReceivedByEntryID = noteItem.ReceivedByEntryID;
}
if (!string.IsNullOrEmpty(noteItem.ReceivedByName)) {
rdoNoteObj.ReceivedByName = noteItem.ReceivedByName;
}
if (!string.IsNullOrEmpty(noteItem.ReceivedOnBehalfOfEntryID)) {
rdoNoteObj.ReceivedOnBehalfOfEntryID = noteItem.ReceivedOnBehalfOfEntryID;
}
if (!string.IsNullOrEmpty(noteItem.ReceivedOnBehalfOfName)) {
rdoNoteObj.ReceivedOnBehalfOfName = noteItem.ReceivedOnBehalfOfName;
}
if (noteItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM")) {
rdoNoteObj.ReceivedTime = noteItem.ReceivedTime;
}
if (noteItem.RecipientReassignmentProhibited) {
rdoNoteObj.RecipientReassignmentProhibited = noteItem.RecipientReassignmentProhibited;
}
if (noteItem.ReminderOverrideDefault) {
rdoNoteObj.ReminderOverrideDefault = noteItem.ReminderOverrideDefault;
}
if (noteItem.ReminderPlaySound) {
rdoNoteObj.ReminderPlaySound = noteItem.ReminderPlaySound;
}
// Unlike the other booleans, ReminderSet is always written, so a false source clears a reminder
// the target already had.
if (noteItem.ReminderSet) {
rdoNoteObj.ReminderSet = true;
}
else {
rdoNoteObj.ReminderSet = false;
}
if (!string.IsNullOrEmpty(noteItem.ReminderSoundFile)) {
rdoNoteObj.ReminderSoundFile = noteItem.ReminderSoundFile;
}
if (noteItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM")) {
rdoNoteObj.ReminderTime = noteItem.ReminderTime;
}
if (!string.IsNullOrEmpty(noteItem.RTFBody)) {
rdoNoteObj.RTFBody = noteItem.RTFBody;
}
if (!string.IsNullOrEmpty(noteItem.SenderEmailAddress)) {
rdoNoteObj.SenderEmailAddress = noteItem.SenderEmailAddress;
}
if (!string.IsNullOrEmpty(noteItem.SenderEmailType)) {
rdoNoteObj.SenderEmailType = noteItem.SenderEmailType;
}
if (!string.IsNullOrEmpty(noteItem.SenderEntryID)) {
rdoNoteObj.SenderEntryID = noteItem.SenderEntryID;
}
if (!string.IsNullOrEmpty(noteItem.SenderName)) {
rdoNoteObj.SenderName = noteItem.SenderName;
}
// Sensitivity is copied only within 0 to 3.
if (noteItem.Sensitivity >= 0 && noteItem.Sensitivity < 4) {
rdoNoteObj.Sensitivity = noteItem.Sensitivity;
}
if (noteItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM")) {
rdoNoteObj.SentOn = noteItem.SentOn;
}
if (!string.IsNullOrEmpty(noteItem.SentOnBehalfOfEmailAddress)) {
rdoNoteObj.SentOnBehalfOfEmailAddress = noteItem.SentOnBehalfOfEmailAddress;
}
if (!string.IsNullOrEmpty(noteItem.SentOnBehalfOfEmailType)) {
rdoNoteObj.SentOnBehalfOfEmailType = noteItem.SentOnBehalfOfEmailType;
}
if (!string.IsNullOrEmpty(noteItem.SentOnBehalfOfEntryID)) {
rdoNoteObj.SentOnBehalfOfEntryID = noteItem.SentOnBehalfOfEntryID;
}
if (!string.IsNullOrEmpty(noteItem.SentOnBehalfOfName)) {
rdoNoteObj.SentOnBehalfOfName = noteItem.SentOnBehalfOfName;
}
if (!string.IsNullOrEmpty(noteItem.Subject)) {
rdoNoteObj.Subject = noteItem.Subject;
}
if (!string.IsNullOrEmpty(noteItem.To)) {
rdoNoteObj.To = noteItem.To;
}
if (noteItem.Top > 0) {
rdoNoteObj.Top = noteItem.Top;
}
if (noteItem.UnRead) {
rdoNoteObj.UnRead = noteItem.UnRead;
}
if (!string.IsNullOrEmpty(noteItem.VotingOptions)) {
rdoNoteObj.VotingOptions = noteItem.VotingOptions;
}
if (!string.IsNullOrEmpty(noteItem.VotingResponse)) {
rdoNoteObj.VotingResponse = noteItem.VotingResponse;
}
if (noteItem.Width > 0) {
rdoNoteObj.Width = noteItem.Width;
}

// 0x0E070003 is the MAPI message-flags property, stored as a 32-bit integer. It is written with no
// check, so a Flags value of 0 clears every flag on the target.
rdoNoteObj.set_Fields(0x0E070003, (long)noteItem.Flags);

// Contacts are written in their own try block, so a failure on this named property is ignored and
// does not make the method return false.
try {
if (!string.IsNullOrEmpty(noteItem.Contacts)) {
rdoNoteObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", noteItem.Contacts);
}
}
catch (Exception) {}
}
catch (Exception ex) {
// Only the message and stack trace are logged. Properties set before the exception remain on the
// target.
m_objLogFile.LogInformation(ex.Message);
m_objLogFile.LogInformation(ex.StackTrace);
return false;
}
return true;
}

}
}
