using System;
using System.Reflection;
using Logger;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// The properties that mails, contacts, appointments, tasks, notes, journals and lists share
    /// </summary>
    [Serializable]
    public abstract class MessageItem : GenericMessageItem
    {
        #region Common properties
        public bool AlternateRecipientAllowed, AutoForwarded, DeleteAfterSubmit, DownloadPictures, HidePaperClip, NoAging,
            OriginatorDeliveryReportRequested, ReadReceiptRequested, RecipientReassignmentProhibited, ReminderOverrideDefault,
            ReminderPlaySound, ReminderSet, UnRead;
        public int FlagIcon, FlagStatus, Flags;
        public long Size;
        public string BCC, BillingInformation, Body, CC, Categories, Companies, Contacts, ConversationTopic, FlagRequest, HTMLBody,
            MessageClass, Mileage, RTFBody, ReceivedByEntryID, ReceivedByName, ReceivedOnBehalfOfEntryID, ReceivedOnBehalfOfName,
            ReminderSoundFile, SenderEmailAddress, SenderEmailType, SenderEntryID, SenderName, SentOnBehalfOfEmailAddress,
            SentOnBehalfOfEmailType, SentOnBehalfOfEntryID, SentOnBehalfOfName, Subject, To, VotingOptions, VotingResponse;
        public DateTime DeferredDeliveryTime, ExpiryTime, FlagDueBy, ReceivedTime, ReminderTime, SentOn;
        //normal importance, no code page given
        public int Importance = 1, InternetCodepage = -1;
        #endregion

        /// <summary>
        /// Copies the fields of an item of the same type into this one
        /// </summary>
        public override bool Clone(object source)
        {
            try
            {
                if (source == null || source.GetType() != GetType())
                    return false;
                foreach (FieldInfo l_objField in GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    l_objField.SetValue(this, l_objField.GetValue(source));
                return true;
            }
            catch (Exception ex)
            {
                new ExceptionLogger("MessageItem").LogError("MessageItem", "Clone", ex);
            }
            return false;
        }
    }
}
