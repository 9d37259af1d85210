/*
 * Converts a mail item from the messaging model into a Redemption RDOMail, and finds or builds a
 * chain of folders in the destination store. EmailItemToRDOMail handles attachments first. It
 * writes the bytes of each non-embedded attachment to a temporary file through SaveAttachToFile
 * and removeInvalidChar, adds that file to the RDO mail, then deletes it. After the attachments it
 * copies body, header and MAPI fields, each behind its own guard. getCharSet reads the charset out
 * of the HTML text so that raw HTML bytes can be re-encoded as UTF-8. Errors are logged through
 * m_objLogFile and mostly swallowed, so callers see failure as a null or false return.
 */
using TORTEZA.SysMessagingItems;
using Redemption;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// Returns the folder for a backslash-separated path under the destination store, creating
        /// levels that are missing. It first asks m_RDOSessionForDest for the whole path. Only when
        /// that yields null does it walk the segments, adding each one under the current parent.
        /// When Add throws, it searches the parent's subfolders with CheckIfFolderMatches for an
        /// existing folder. The result is the deepest folder reached, or null for an empty path, a
        /// null m_RDOFolderDest, or an error.
        /// </summary>
        private RDOFolder CreateFolderIfNotPresent(string p_strSourceFolderPath)
        {
            RDOFolder l_objFolder = null;
            RDOFolder l_objDestFolder = null;
            RDOFolders l_objSubFolders = null;
            string[] l_arrstrSourceFolderPath = null;
            string _strFolderName = null;
            // Set to the decoded segment only when Add threw for it. A non-null value tells the
            // end of the loop body that the catch block already chose the parent.
            string l_strSubFodlerRet = null;
            bool IsFolderPresent = false;
            try
            {
                // The path is split before escape sequences are decoded, so an encoded %5C stays
                // inside one segment. It becomes a backslash in that folder's name rather than a
                // new level.
                if (false == String.IsNullOrEmpty(p_strSourceFolderPath))
                {
                    //if Folder has nested Folder then nest it
                    l_arrstrSourceFolderPath = p_strSourceFolderPath.Split('\\');
                    l_objDestFolder = m_RDOFolderDest; //it will have top folder to call Folders Method so this is stored here
                }
                if (false == String.IsNullOrEmpty(p_strSourceFolderPath))
                {
                    if (l_objDestFolder != null)
                    {
                        // Decodes escaped characters in the full path. %25 is replaced last, so
                        // "%252F" ends as the literal text "%2F" rather than "/".
                        p_strSourceFolderPath = p_strSourceFolderPath.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                        try
                        {
                            //Added TrimStart as GetFolderFromPath doesnt work if path starts with \
                            p_strSourceFolderPath = p_strSourceFolderPath.TrimStart('\\');
                            // Any exception here is logged and leaves l_objFolder null, which
                            // sends control into the level-by-level creation below.
                            l_objFolder = m_RDOSessionForDest.GetFolderFromPath(p_strSourceFolderPath);
                        }
                        catch (Exception l_objException)
                        {
                            m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", "GetFolderFromPath : " + l_objException);
                        }
                        if (l_objFolder == null)
                        {
                            // Each pass moves l_objDestFolder one level deeper. Empty segments
                            // from leading, trailing or doubled backslashes are skipped. Example:
                            // "Inbox\Archive" adds Inbox under the top folder, then Archive under
                            // Inbox.
                            for (int l_intFolderCounter = 0; l_intFolderCounter < l_arrstrSourceFolderPath.Length; l_intFolderCounter++)
                            {
                                try
                                {
                                    //Each Folder Level has to be created and then passed to create next Folder Level
                                    if (l_arrstrSourceFolderPath[l_intFolderCounter].Length == 0)
                                        continue;
                                    l_strSubFodlerRet = null;
                                    _strFolderName = l_arrstrSourceFolderPath[l_intFolderCounter].Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                                    // Folders is fetched again for each level so the finally block
                                    // can release it once this segment is done. An exception from
                                    // Add is taken as the cue to look for an existing match.
                                    l_objSubFolders = l_objDestFolder.Folders;
                                    l_objFolder = l_objSubFolders.Add(_strFolderName, 6);
                                }
                                catch (Exception l_objException)
                                {

                                    l_strSubFodlerRet = (l_arrstrSourceFolderPath[l_intFolderCounter]).Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                                    // Folders that do not match are released as soon as they are
                                    // checked. The matching one is kept as the new parent, and it
                                    // is also the returned folder if this is the last level.
                                    foreach (RDOFolder folderob in (IRDOFolders)l_objSubFolders)
                                    {
                                        try
                                        {
                                            IsFolderPresent = CheckIfFolderMatches(folderob, l_strSubFodlerRet);
                                            if (IsFolderPresent == true)
                                            {
                                                l_objDestFolder = folderob;
                                                l_objFolder = l_objDestFolder;
                                                break;
                                            }
                                            Marshal.ReleaseComObject(folderob);
                                        }
                                        catch (Exception)
                                        {
                                            m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", " iteratung folders:" + l_objException);
                                        }
                                    }
                                }
                                finally
                                {
                                    // Releases this level's collection on both the success and
                                    // failure paths, and nulls it so the next level starts clean.
                                    if (l_objSubFolders != null)
                                    {
                                        Marshal.ReleaseComObject(l_objSubFolders);
                                        l_objSubFolders = null;
                                    }
                                }

                                // Only a successful Add advances the parent here, because the
                                // catch path has already moved it when it found a match.
                                if (l_strSubFodlerRet == null)
                                    l_objDestFolder = l_objFolder;
                            }
                        }
                    }
                }
            }
            catch (Exception l_objException)
            {
                m_objLogFile.LogError(CLASS_NAME, "CreateFolderIfNotPresent", l_objException);
            }
            return l_objFolder;
        }

        /// <summary>
        /// Replaces each character reported by Path.GetInvalidFileNameChars with an underscore, so
        /// on Windows "a:b?.txt" becomes "a_b_.txt". Null or empty input, or any exception, yields
        /// null.
        /// </summary>
        private string removeInvalidChar(string fileName)
        {
            try
            {
                char[] invalidFileChars = Path.GetInvalidFileNameChars();

                if (String.IsNullOrEmpty(fileName))
                    return null;

                foreach (char item in invalidFileChars)
                {
                    fileName = fileName.Replace(item, '_');
                }

                return fileName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Extracts the charset value from HTML text. It finds "charset=" ignoring case, then reads
        /// up to the next quote, semicolon, space or '&gt;'. Example: &lt;meta
        /// charset="iso-8859-1"&gt; steps over the opening quote and stops at the closing one,
        /// giving iso-8859-1. A missing tag, a null body or an empty value gives "utf-8", as does
        /// any value containing "utf-8" or "unicode". That last check is case-sensitive, so "UTF-8"
        /// is returned unchanged.
        /// </summary>
        protected string getCharSet(string p_strHtmlBody)
        {
            string strCharSet = "";
            string strCharSetTag = "charset=";
            try
            {
                if (p_strHtmlBody != null)
                {
                    int intStartIndex = p_strHtmlBody.IndexOf(strCharSetTag, StringComparison.OrdinalIgnoreCase);
                    int intEndIndex = Constants.MINUS_ONE;
                    int intLength = Constants.NUM_ZERO;
                    if (intStartIndex != Constants.MINUS_ONE)
                    {
                        intStartIndex = intStartIndex + strCharSetTag.Length;
                        // The bounds check keeps the index read valid when the tag ends the text.
                        // An opening quote is stepped over so it is not part of the value.
                        if (intStartIndex < p_strHtmlBody.Length && p_strHtmlBody[intStartIndex] == '"')
                            intStartIndex++;
                        // The search starts one past the value's start, so the first character of
                        // the value is always kept.
                        intEndIndex = p_strHtmlBody.IndexOfAny(new char[] { '"', ';', ' ', '>' }, intStartIndex + 1);

                        if (intEndIndex == Constants.MINUS_ONE)
                            intEndIndex = p_strHtmlBody.IndexOf(";", intStartIndex + 1);

                        if (intEndIndex == Constants.MINUS_ONE)
                            intEndIndex = p_strHtmlBody.IndexOf(" ", intStartIndex + 1);

                        // An unterminated value, such as "charset=" at the very end, leaves
                        // intLength at zero and strCharSet empty, which becomes utf-8 below.
                        if (intEndIndex != Constants.MINUS_ONE && intEndIndex > intStartIndex)
                            intLength = intEndIndex - intStartIndex;

                        if (intLength > Constants.NUM_ZERO)
                            strCharSet = p_strHtmlBody.Substring(intStartIndex, intLength);
                    }
                }

                if (strCharSet.Contains("utf-8") || strCharSet.Contains("unicode") || strCharSet.Trim() == "")
                    strCharSet = "utf-8";
                else if (!strCharSet.IndexOf("\">").Equals(Constants.MINUS_ONE))
                {
                    // Strips a leftover quote-and-bracket pair from the value.
                    strCharSet = strCharSet.Replace("\">", "").Trim();
                }


            }
            catch (Exception exception)
            {
                // On error, the value found so far is returned. It can be empty rather than utf-8
                // if the exception came before the normalisation step.
                m_objLogFile.LogInformation(exception.Message);
                m_objLogFile.LogInformation(exception.StackTrace);
            }

            return strCharSet;
        }
        /// <summary>
        /// Copies a Mail item onto an existing RDOMail passed by ref. It returns false when an
        /// argument is null or an exception escapes the property copy, and true otherwise. Most
        /// properties are written only when the source value is set: a non-empty string, a true
        /// boolean, or a number within range. Unset values leave the RDOMail's own defaults.
        /// Attachments are handled first, then body, headers and named MAPI fields.
        /// </summary>
        public bool EmailItemToRDOMail(Mail p_EmailItemObj, ref RDOMail p_RDOMailObj, bool p_bIsDraft)
        {
            if (p_EmailItemObj == null || p_EmailItemObj == null || p_RDOMailObj == null)
                return false;

            try
            {
                string l_strFields;

                if (p_EmailItemObj.AlternateRecipientAllowed == true)
                    p_RDOMailObj.AlternateRecipientAllowed = p_EmailItemObj.AlternateRecipientAllowed;

                //Code for attachment embedded images

                if (p_EmailItemObj.Attachments != null && p_EmailItemObj.Attachments.Count > 0)
                {
                    // These references are reused across iterations. The finally block releases
                    // and nulls them after each attachment, so every pass starts with null
                    // references.
                    RDOAttachment l_objRDOAttachment = null;
                    RDOAttachments l_objRDOAttachments = null;
                    // Counts attachments that were hidden as inline images. After the loop it is
                    // compared with the source attachment count.
                    int l_objCountAttachment = Constants.NUM_ZERO;
                    // Kept across iterations. SaveAttachToFile returns this previous value
                    // unchanged if writing fails.
                    string l_strAttachSavePath = string.Empty;

                    foreach (Attachment l_objAttachment in p_EmailItemObj.Attachments)
                    {
                        try
                        {
                            if (l_objAttachment == null)
                            {
                                continue;
                            }
                            // A non-embedded attachment with no byte content has nothing to write
                            // to disk, so it is skipped and not counted.
                            if (l_objAttachment.IsEmbeded == false && l_objAttachment.AsArray == null)
                            {
                                continue;
                            }

                            try
                            {                               

                                // Embedded messages go through MapToRDOEmbeddedAttachmentObject,
                                // which receives the RDOMail as an object along with a caller type
                                // string. The continue skips the Save below, but the finally block
                                // still releases whatever attachment reference was handed back.
                                if (l_objAttachment.IsEmbeded == true && l_objAttachment.EmbeddedMessage != null)
                                {
                                    String l_strCallerType = "torteza.sysmessagingitems.mail";
                                    object l_objMailItem = p_RDOMailObj;
                                    MapToRDOEmbeddedAttachmentObject(l_strCallerType, ref l_objMailItem, ref l_objRDOAttachment, l_objAttachment);
                                    continue;
                                }
                                else
                                {                                    
                                    // Add is given the temporary file's path as its source. The
                                    // finally block deletes that file once this attachment is
                                    // done.
                                    l_strAttachSavePath = SaveAttachToFile(l_strAttachSavePath, l_objAttachment);

                                    l_objRDOAttachments = p_RDOMailObj.Attachments;

                                    // OLE attachments are added as olOLE and other file
                                    // attachments as olByValue, at the source's Position and with
                                    // its FileName as the display name.
                                    if (l_objAttachment.IsOLEObject)
                                        l_objRDOAttachment = l_objRDOAttachments.Add(l_strAttachSavePath, rdoAttachmentType.olOLE, l_objAttachment.Position, l_objAttachment.FileName);
                                    else
                                    {
                                        l_objRDOAttachment = l_objRDOAttachments.Add(l_strAttachSavePath, rdoAttachmentType.olByValue, l_objAttachment.Position, l_objAttachment.FileName);

                                        if (string.IsNullOrEmpty(l_objAttachment.ContentID) == false)
                                        {
                                            // Stores the ContentID under the raw property tag
                                            // given here.
                                            l_objRDOAttachment.Fields[0x3712001E] = l_objAttachment.ContentID;

                                            // An attachment with a content ID is hidden and
                                            // counted when there is no HTML body, or when the HTML
                                            // text contains that ID. If the ID is absent from
                                            // non-null HTML, the attachment stays visible and
                                            // uncounted.
                                            if (p_EmailItemObj.HTMLBody == null ||
                                                (p_EmailItemObj.HTMLBody != null && p_EmailItemObj.HTMLBody.IndexOf(l_objAttachment.ContentID) != -1))
                                            {
                                                l_objRDOAttachment.Hidden = true;
                                                l_objCountAttachment++;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                m_objLogFile.LogInformation(exception.Message);
                                m_objLogFile.LogInformation(exception.StackTrace);
                            }

                            // An exception from Save is caught by the outer catch, which logs it
                            // and moves on to the next attachment.
                            l_objRDOAttachment.Save();
                        }
                        catch (Exception exception)
                        {
                            m_objLogFile.LogInformation("In attachment loop");
                            m_objLogFile.LogInformation(exception.Message);
                            m_objLogFile.LogInformation(exception.StackTrace);
                            continue;
                        }
                        finally
                        {
                            if (l_objRDOAttachment != null)
                                Marshal.ReleaseComObject(l_objRDOAttachment);

                            if (l_objRDOAttachments != null)
                                Marshal.ReleaseComObject(l_objRDOAttachments);

                            l_objRDOAttachments = null;
                            l_objRDOAttachment = null;

                            // Each temporary file lives for one pass only. Attachments that share
                            // a file name therefore do not collide, and the Temp folder does not
                            // keep their copies.
                            if (!string.IsNullOrEmpty(l_strAttachSavePath) && File.Exists(l_strAttachSavePath))
                                File.Delete(l_strAttachSavePath);
                        }
                    }
                    try
                    {
                        // The named property is set to true only when every source attachment was
                        // counted as hidden. Null, skipped, embedded or visible attachments keep
                        // the counts unequal. Example: three attachments, two of them referenced
                        // inline images, give 2 against 3, so nothing is written.
                        if (l_objCountAttachment == p_EmailItemObj.Attachments.Count)
                            p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B"] = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                if (p_EmailItemObj.AutoForwarded == true)
                    p_RDOMailObj.AutoForwarded = p_EmailItemObj.AutoForwarded;

                if (!string.IsNullOrEmpty(p_EmailItemObj.BCC))
                    p_RDOMailObj.BCC = p_EmailItemObj.BCC;

                if (!string.IsNullOrEmpty(p_EmailItemObj.BillingInformation))
                    p_RDOMailObj.BillingInformation = p_EmailItemObj.BillingInformation;

                // When Body is empty, BodyPrefix is written instead, without any check of its own.
                if (!string.IsNullOrEmpty(p_EmailItemObj.Body))
                    p_RDOMailObj.Body = p_EmailItemObj.Body;
                else
                    p_RDOMailObj.Body = p_EmailItemObj.BodyPrefix;

                // Only values above NUM_ZERO and below NUM_FOUR are copied. Any other value leaves
                // the RDO default.
                if (p_EmailItemObj.BodyFormat > Constants.NUM_ZERO && (int)p_EmailItemObj.BodyFormat < Constants.NUM_FOUR)
                    p_RDOMailObj.BodyFormat = (int)p_EmailItemObj.BodyFormat;

                if (!string.IsNullOrEmpty(p_EmailItemObj.Categories))
                    p_RDOMailObj.Categories = p_EmailItemObj.Categories;

                if (!string.IsNullOrEmpty(p_EmailItemObj.CC))
                    p_RDOMailObj.CC = p_EmailItemObj.CC;

                if (!string.IsNullOrEmpty(p_EmailItemObj.Companies))
                    p_RDOMailObj.Companies = p_EmailItemObj.Companies;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ConversationTopic))
                    p_RDOMailObj.ConversationTopic = p_EmailItemObj.ConversationTopic;

                // DeferredDeliveryTime is copied with no marker check, unlike the received,
                // reminder and sent times below.
                p_RDOMailObj.DeferredDeliveryTime = p_EmailItemObj.DeferredDeliveryTime;

                if (p_EmailItemObj.DeleteAfterSubmit == true)
                    p_RDOMailObj.DeleteAfterSubmit = p_EmailItemObj.DeleteAfterSubmit;

                if (p_EmailItemObj.DownloadPictures == true)
                    p_RDOMailObj.DownloadPictures = p_EmailItemObj.DownloadPictures;

                if (p_EmailItemObj.FlagIcon > Constants.NUM_ZERO && p_EmailItemObj.FlagIcon <= Constants.NUM_SIX)
                    p_RDOMailObj.FlagIcon = p_EmailItemObj.FlagIcon;

                if (!string.IsNullOrEmpty(p_EmailItemObj.FlagRequest))
                    p_RDOMailObj.FlagRequest = p_EmailItemObj.FlagRequest;

                if (p_EmailItemObj.FlagStatus > Constants.NUM_ZERO)
                    p_RDOMailObj.FlagStatus = p_EmailItemObj.FlagStatus;

                if (p_EmailItemObj.HidePaperClip == true)
                    p_RDOMailObj.HidePaperClip = p_EmailItemObj.HidePaperClip;

                try
                {
                    // The charset is derived from the HTML string even when the byte array is what
                    // gets written.
                    string strCharSet = getCharSet(p_EmailItemObj.HTMLBody);

                    // When raw HTML bytes exist and no internet codepage is recorded, the bytes
                    // are decoded from the detected charset and re-encoded as UTF-8 text. When a
                    // codepage is recorded, the bytes go unchanged into the binary property, and
                    // the codepage is written further down. The HTML string is used only when
                    // there are no bytes. An unknown charset name makes Encoding.GetEncoding
                    // throw; the catch logs it and HTMLBody stays unset.
                    if (p_EmailItemObj.ByteArrHtmlBody != null && p_EmailItemObj.ByteArrHtmlBody.Length != 0)
                    {
                        if (strCharSet != "" && p_EmailItemObj.InternetCodepage == 0)
                        {
                            p_RDOMailObj.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(
                                                                            Encoding.GetEncoding(strCharSet),
                                                                            Encoding.UTF8,
                                                                            p_EmailItemObj.ByteArrHtmlBody));
                        }
                        else if (p_EmailItemObj.InternetCodepage != 0)
                        {
                            p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/proptag/0x10130102"] = p_EmailItemObj.ByteArrHtmlBody;
                        }

                    }
                    else if (!string.IsNullOrEmpty(p_EmailItemObj.HTMLBody))
                        p_RDOMailObj.HTMLBody = p_EmailItemObj.HTMLBody;
                }
                catch (Exception exception)
                {
                    m_objLogFile.LogInformation(exception.Message);
                    m_objLogFile.LogInformation(exception.StackTrace);
                }

                if (p_EmailItemObj.Importance >= Constants.NUM_ZERO && p_EmailItemObj.Importance <= Constants.NUM_TWO)
                    p_RDOMailObj.Importance = p_EmailItemObj.Importance;

                if (p_EmailItemObj.InternetCodepage > 0)
                    p_RDOMailObj.InternetCodepage = p_EmailItemObj.InternetCodepage;

                // MessageClass always ends as IPM.Note, because the source value is copied only
                // when it already equals that.
                if (!string.IsNullOrEmpty(p_EmailItemObj.MessageClass) && p_EmailItemObj.MessageClass == "IPM.Note")
                    p_RDOMailObj.MessageClass = p_EmailItemObj.MessageClass;
                else
                    p_RDOMailObj.MessageClass = "IPM.Note";

                if (!string.IsNullOrEmpty(p_EmailItemObj.Mileage))
                    p_RDOMailObj.Mileage = p_EmailItemObj.Mileage;

                if (p_EmailItemObj.NoAging == true)
                    p_RDOMailObj.NoAging = p_EmailItemObj.NoAging;

                if (p_EmailItemObj.OriginatorDeliveryReportRequested == true)
                    p_RDOMailObj.OriginatorDeliveryReportRequested = p_EmailItemObj.OriginatorDeliveryReportRequested;

                if (p_EmailItemObj.ReadReceiptRequested == true)
                    p_RDOMailObj.ReadReceiptRequested = p_EmailItemObj.ReadReceiptRequested;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ReceivedByName))
                    p_RDOMailObj.ReceivedByName = p_EmailItemObj.ReceivedByName;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ReceivedOnBehalfOfName))
                    p_RDOMailObj.ReceivedOnBehalfOfName = p_EmailItemObj.ReceivedOnBehalfOfName;

                // A received time equal to the fixed parsed value is treated as not set and
                // skipped. ReminderTime and SentOn use the same marker.
                if (p_EmailItemObj.ReceivedDateTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    p_RDOMailObj.ReceivedTime = p_EmailItemObj.ReceivedDateTime;

                if (p_EmailItemObj.RecipientReassignmentProhibited == true)
                    p_RDOMailObj.RecipientReassignmentProhibited = p_EmailItemObj.RecipientReassignmentProhibited;

                if (p_EmailItemObj.ReminderOverrideDefault == true)
                    p_RDOMailObj.ReminderOverrideDefault = p_EmailItemObj.ReminderOverrideDefault;

                if (p_EmailItemObj.ReminderPlaySound == true)
                    p_RDOMailObj.ReminderPlaySound = p_EmailItemObj.ReminderPlaySound;

                // ReminderSet is always written, so a false source value sets the RDOMail's flag
                // to false.
                if (p_EmailItemObj.ReminderSet == true)
                    p_RDOMailObj.ReminderSet = true;
                else
                    p_RDOMailObj.ReminderSet = false;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ReminderSoundFile))
                    p_RDOMailObj.ReminderSoundFile = p_EmailItemObj.ReminderSoundFile;

                if (p_EmailItemObj.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    p_RDOMailObj.ReminderTime = p_EmailItemObj.ReminderTime;

                if (!string.IsNullOrEmpty(p_EmailItemObj.RTFBody))
                    p_RDOMailObj.RTFBody = p_EmailItemObj.RTFBody;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailAddress))
                    p_RDOMailObj.SenderEmailAddress = p_EmailItemObj.SenderEmailAddress;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailType))
                    p_RDOMailObj.SenderEmailType = p_EmailItemObj.SenderEmailType;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEntryID))
                    p_RDOMailObj.SenderEntryID = p_EmailItemObj.SenderEntryID;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderName))
                    p_RDOMailObj.SenderName = p_EmailItemObj.SenderName;

                if (p_EmailItemObj.Sensitivity >= Constants.NUM_ZERO && (int)p_EmailItemObj.Sensitivity < Constants.NUM_FOUR)
                    p_RDOMailObj.Sensitivity = (int)p_EmailItemObj.Sensitivity;

                // The tag in l_strFields receives SenderName, or SenderEmailAddress when the name
                // is empty. When both are empty it is left alone.
                l_strFields = "http://schemas.microsoft.com/mapi/proptag/0x0042001F";
                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderName))
                    p_RDOMailObj.Fields[l_strFields] = p_EmailItemObj.SenderName;
                else if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailAddress))
                    p_RDOMailObj.Fields[l_strFields] = p_EmailItemObj.SenderEmailAddress;

                // Non-draft items are flagged as sent. Drafts keep whatever Sent value the RDOMail
                // already had.
                if (p_bIsDraft == false)
                    p_RDOMailObj.Sent = true;

                if (p_EmailItemObj.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    p_RDOMailObj.SentOn = p_EmailItemObj.SentOn;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEmailAddress))
                    p_RDOMailObj.SentOnBehalfOfEmailAddress = p_EmailItemObj.SentOnBehalfOfEmailAddress;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEmailType))
                    p_RDOMailObj.SentOnBehalfOfEmailType = p_EmailItemObj.SentOnBehalfOfEmailType;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEntryID))
                    p_RDOMailObj.SentOnBehalfOfEntryID = p_EmailItemObj.SentOnBehalfOfEntryID;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfName))
                    p_RDOMailObj.SentOnBehalfOfName = p_EmailItemObj.SentOnBehalfOfName;

                if (!string.IsNullOrEmpty(p_EmailItemObj.Subject))
                    p_RDOMailObj.Subject = p_EmailItemObj.Subject;

                if (!string.IsNullOrEmpty(p_EmailItemObj.To))
                    p_RDOMailObj.To = p_EmailItemObj.To;

                // UnRead is copied unconditionally, so a false source value marks the item as
                // read.
                p_RDOMailObj.UnRead = p_EmailItemObj.UnRead;

                if (!string.IsNullOrEmpty(p_EmailItemObj.VotingOptions))
                    p_RDOMailObj.VotingOptions = p_EmailItemObj.VotingOptions;

                if (!string.IsNullOrEmpty(p_EmailItemObj.VotingResponse))
                    p_RDOMailObj.VotingResponse = p_EmailItemObj.VotingResponse;

                // Each field below has its own empty catch. A property the store refuses is simply
                // skipped, and it neither stops the remaining ones nor makes the method return
                // false.
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.Contacts))
                        p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = p_EmailItemObj.Contacts;
                }
                catch (Exception)
                {
                    
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InetAcctID))
                        p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8581001F"] = p_EmailItemObj.InetAcctID;
                }
                catch (Exception)
                {
                    
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InetAcctName))
                        p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8580001F"] = p_EmailItemObj.InetAcctName;
                }
                catch (Exception)
                {
                    
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.RemoteEID))
                        p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/id/{00062014-0000-0000-C000-000000000046}/8F010102"] = p_EmailItemObj.RemoteEID;
                }
                catch (Exception)
                {
                    
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.XMailer))
                        p_RDOMailObj.Fields["http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/x-mailer"] = p_EmailItemObj.XMailer;
                }
                catch (Exception)
                {
                    
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.NextSendAcct))
                        p_RDOMailObj.Fields[0x0E29001F] = p_EmailItemObj.NextSendAcct;
                }
                catch
                {
                    // ignore
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.PrimarySentAcct))
                        p_RDOMailObj.Fields[0x0E28001F] = p_EmailItemObj.PrimarySentAcct;
                }
                catch
                {
                    // ignore
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.TransportMessageHeader))
                        p_RDOMailObj.Fields[0x007D001F] = p_EmailItemObj.TransportMessageHeader;
                }
                catch (Exception)
                {
                    
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InternetMessageID))
                        p_RDOMailObj.Fields[0x1035001F] = p_EmailItemObj.InternetMessageID;
                }
                catch (Exception)
                {
                    
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.ListUnsubscribe))
                        p_RDOMailObj.Fields[0x1045001F] = p_EmailItemObj.ListUnsubscribe;
                }
                catch (Exception)
                {
                    
                }

                // Reached even when individual attachments or fields were skipped after logging.
                return true;
            }
            catch (Exception exception)
            {
                m_objLogFile.LogInformation(exception.Message);
                m_objLogFile.LogInformation(exception.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// To save Attachment to File
        /// </summary>
        private string SaveAttachToFile(string attachSavePath, Attachment attach)
        {
            // Files go to a Temp folder beside the executing assembly, which is created on first
            // use. The name is FileName, else DisplayName, else Sys_Recovered plus Extension, else
            // Sys_Recovered, and it is then passed through removeInvalidChar. On any failure the
            // error is logged and the attachSavePath argument is returned unchanged.
            string TempFile = string.Empty;
            string strFileName = string.Empty;
            try
            {
                TempFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                TempFile = Path.Combine(TempFile, "Temp");
                if (!Directory.Exists(TempFile))
                    Directory.CreateDirectory(TempFile);

                if (!string.IsNullOrEmpty(attach.FileName))
                    strFileName = attach.FileName;
                else if (!string.IsNullOrEmpty(attach.DisplayName))
                    strFileName = attach.DisplayName;
                else if (!string.IsNullOrEmpty(attach.Extension))
                    strFileName = "Sys_Recovered" + attach.Extension;
                else
                    strFileName = "Sys_Recovered";
                if (!string.IsNullOrEmpty(strFileName))
                    strFileName = removeInvalidChar(strFileName);
                attachSavePath = Path.Combine(TempFile, strFileName);
                // WriteAllBytes overwrites any existing file of the same name.
                File.WriteAllBytes(attachSavePath, attach.AsArray);
            }
            catch (Exception exception)
            {
                m_objLogFile.LogInformation(exception.Message);
                m_objLogFile.LogInformation(exception.StackTrace);
            }

            return attachSavePath;

        }


    }
}
