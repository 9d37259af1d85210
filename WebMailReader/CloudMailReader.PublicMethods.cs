/*
 * Handles the public side of a cloud IMAP mail reader. It restores a saved reader state from a
 * binary file and hands the restored folders, mailbox, mails and attachments to subscribers
 * through event callbacks. It also reads tuning values from the app config and turns download
 * settings into a throttle byte rate. Scan runs the steps in a fixed order: LoginChilkat,
 * ReadConfigValue, store the download parameters, CalcualteThrottling, then StartDownloadingMails.
 * m_folderList is keyed by folder ID string and holds each folder and its mail list, and
 * GetAllFolders and GetAttachment read from it. Batch methods check m_bStopProcess before each
 * item and pulse m_StopingEvent while paused.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Threading;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.MessagingHelper;
using System.Windows.Forms;
using System.Configuration;

namespace TORTEZA.WebMailReader
{
    /// <summary>
    /// Cloud based mail reader object.
    /// </summary>
    public partial class CloudMailReader : ICloudReaderExtended
    {
        #region Pulic Methods

        #region Events

        #region eventCalendarFound

        /// <summary>
        /// Notifies the private function for eventCalendarFound.
        /// </summary>
        public event CalendarFound eventCalendarFound
        {
            // Custom accessors keep subscribers in the private calendarFound field, which the
            // class raises directly; Combine appends to the invocation list, so adding the same
            // handler twice makes it run twice, and Remove drops one occurrence per call.
            add { calendarFound = (CalendarFound)Delegate.Combine(calendarFound, value); }
            remove { calendarFound = (CalendarFound)Delegate.Remove(calendarFound, value); }
        }

        #endregion eventCalendarFound

        #region eventContactFound

        /// <summary>
        /// Notifies the private function for eventContactFound.
        /// </summary>
        public event ContactFound eventContactFound
        {
            // Same pattern as eventCalendarFound, with handlers kept in contactFound.
            add { contactFound = (ContactFound)Delegate.Combine(contactFound, value); }
            remove { contactFound = (ContactFound)Delegate.Remove(contactFound, value); }
        }

        #endregion eventContactFound

        #region eventDistListFound

        /// <summary>
        /// Notifies the private function for eventDistListFound.
        /// </summary>
        public event DistributionListFound eventDistListFound
        {
            // Same pattern, with handlers kept in distListFound.
            add { distListFound = (DistributionListFound)Delegate.Combine(distListFound, value); }
            remove { distListFound = (DistributionListFound)Delegate.Remove(distListFound, value); }
        }

        #endregion eventDistListFound

        #region eventJournalFound

        /// <summary>
        /// Notifies the private function for eventJournalFound.
        /// </summary>
        public event JournalFound eventJournalFound
        {
            // Same pattern, with handlers kept in journalFound.
            add { journalFound = (JournalFound)Delegate.Combine(journalFound, value); }
            remove { journalFound = (JournalFound)Delegate.Remove(journalFound, value); }
        }

        #endregion eventJournalFound

        #region eventNoteFound

        /// <summary>
        /// Notifies the private function for eventNoteFound.
        /// </summary>
        public event NoteFound eventNoteFound
        {
            // Same pattern, with handlers kept in noteFound.
            add { noteFound = (NoteFound)Delegate.Combine(noteFound, value); }
            remove { noteFound = (NoteFound)Delegate.Remove(noteFound, value); }
        }

        #endregion eventNoteFound

        #region eventTaskFound

        /// <summary>
        /// Notifies the private function for eventTaskFound.
        /// </summary>
        public event TaskFound eventTaskFound
        {
            // Same pattern, with handlers kept in taskFound.
            add { taskFound = (TaskFound)Delegate.Combine(taskFound, value); }
            remove { taskFound = (TaskFound)Delegate.Remove(taskFound, value); }
        }

        #endregion eventTaskFound

        #endregion Events

        /// <summary>
        /// Get deserialized object into required variable.
        /// </summary>
        /// <param name="sender">Object containign all serialized value.</param>
        [OnDeserialized]
        public void OnDeserialization(Object sender)
        {
            // Dictionary finishes rebuilding its entries in its own OnDeserialization callback, so
            // forwarding here makes the restored folder list usable for lookups.
            m_folderList.OnDeserialization(sender);
        }

        /// <summary>
        /// DeSerialize the object for processing.
        /// </summary>
        /// <param name="p_strDeSerialiseFilePath">Path of the Serialised file.</param>
        /// <returns>True if successfully deserialized.</returns>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            string strMethodName = "DeSerialize"; //< Method identifier.
            FileStream fileStream = null; //< Object to read the file and write the respective value
            BinaryFormatter binaryformatter = null; //< Object to Format a binary file.
            string strdestPath = null;
            try
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "In DeSerialize Method.");
                binaryformatter = new BinaryFormatter();
                // A missing file returns false before any field is cleared, so the reader's
                // current state stays intact.
                if (!File.Exists(p_strDeSerialiseFilePath))
                    return false;
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerializePath  = " + p_strDeSerialiseFilePath);
                // Folder list, mailbox and user name are cleared before reading, so a failure part
                // way through leaves them empty or partly restored rather than holding the old
                // values.
                m_folderList = null;
                m_folderList = new Dictionary<string, FolderContainEntry>();
                m_objMailbox = null;
                m_sUserName = null;

                fileStream = File.Open(p_strDeSerialiseFilePath, FileMode.Open); // Deserialized the file into the binary formatted structure.

                // The Deserialize calls must follow exactly the order in which the values were
                // written: Guid, folder dictionary, mailbox, destination path, last percentage,
                // throttle value, download params, host, port, user, password, throttling flag,
                // invalid mail list. Reordering or skipping one misaligns the stream, a later cast
                // throws, and the method returns false.
                m_ReaderGuid = (Guid)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_ReaderGuid.");
                m_folderList = (Dictionary<string, FolderContainEntry>)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_folderList.");
                m_objMailbox = (Mailbox)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_objMailbox.");
                strdestPath = (string)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize f_strDestPath.");
                m_LastPercentage = (int)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_LastPercentage.");
                m_ThrottleValue = (int)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_ThrottleValue.");
                m_downLoadParams = (DownloadParams)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_downLoadParams.");
                m_hostName = (string)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_hostName.");
                PortNumber = (int)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize PortNumber.");
                m_sUserName = (string)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_sUserName.");
                // The password can be stored either as a plain string or as DPAPI-protected bytes;
                // "as string" yields null for a byte array, so the ?? branch unprotects it with
                // CurrentUser scope and decodes UTF-8. Bytes protected under a different Windows
                // user fail to unprotect and make the whole method return false.
                object l_objPassword = binaryformatter.Deserialize(fileStream);
                m_sPassword = l_objPassword as string ?? Encoding.UTF8.GetString(ProtectedData.Unprotect((byte[])l_objPassword, null, DataProtectionScope.CurrentUser));
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_sPassword.");
                m_bIsApplyThrottling = (bool)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_bIsApplyThrottling.");
                m_InvalidMailList = (Dictionary<string, ImproperMailInfo>)binaryformatter.Deserialize(fileStream);
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "DeSerialize m_InvalidMailList.");
                // The saved destination path is used only when none is already set, so a path
                // assigned before this call takes precedence.
                if (String.IsNullOrEmpty(m_DestinationPath))
                    m_DestinationPath = strdestPath;
                return true; //File deserialization success. 
            }
            catch (Exception excGeneral)
            {
                // Any read or cast failure ends here with false; fields assigned before the
                // failing step keep their newly read values.
                m_objLogFile.LogError(CLASS_NAME, strMethodName, excGeneral);
                return false;
            }
            finally
            {
                // The stream is closed on every path, including the early return after a
                // successful read.
                if (fileStream != null)
                    fileStream.Close();
                m_objLogFile.LogError(CLASS_NAME, "Serialize", "Out DeSerialize Method.");
            }
        }

        /// <summary>
        /// Gets all the folder a item belongs to.
        /// </summary>
        /// <param name="p_objMailBoxId">objMailboxID.</param>
        /// <returns>Number of folders found.</returns>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            // Every key is counted, but eGetFolder is raised only for non-null entries when a
            // subscriber exists. Example: three keys, one null entry, gives a return of 3 and two
            // events, or 3 and no events if nothing is subscribed.
            uint u32NoOfFoldersFound = 0; //< No of folders to extract.            
            if (m_folderList == null || m_folderList.Count == 0)
                return 0;
            else
            {
                foreach (string key in m_folderList.Keys)
                {
                    u32NoOfFoldersFound++;
                    if (m_folderList[key] != null && eGetFolder != null)
                        eGetFolder(m_folderList[key].foder); //< Folder as parameter into the event.
                }
                return u32NoOfFoldersFound;
            }
        }

        /// <summary>
        /// Get all the mail box available in the cloud.
        /// </summary>
        /// <returns>Number of mailboxes found.</returns>
        public uint GetAllMailBoxes()
        {
            // One mailbox is always reported, and eGetMailbox gets m_objMailbox whether or not
            // DeSerialize restored it.
            uint u32NoOfMailboxesFound = 0;
            u32NoOfMailboxesFound++;
            if (eGetMailbox != null)
                eGetMailbox(m_objMailbox);
            return u32NoOfMailboxesFound;
        }

        /// <summary>
        /// utility function to get attachment for attachmentID.
        /// </summary>
        /// <param name="p_objAttachmentID">AttachmentID of the required attachment</param>
        /// <returns>Mail attachment.</returns>
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment objAttachment = null; //< Currently extracted mail.
            string strAttachmentFilePath = null; //< Extracted file path.
            MailManipulator objMailManipulator = null; //< Object to get the attachment from the mail file.

            try
            {
                // While paused, m_StopingEvent is set and at once reset, so threads already
                // blocked on it can go on while later waits block again; no attachment is read.
                if (m_bPauseProcess)
                {
                    m_StopingEvent.Set();
                    m_StopingEvent.Reset();
                    return null;
                }

                if (p_objAttachmentID == null)
                    return null;
                // The attachment is found through its item's folder ID and then the mail's unique
                // ID; an unknown folder or mail gives null.
                if (!m_folderList.ContainsKey(p_objAttachmentID.m_objItemID.m_objFolderID.m_strFolderID))
                    return null;

                // The item ID is cast to MailID; an item of another type throws
                // InvalidCastException, which is logged, and null is returned.
                if (m_folderList[p_objAttachmentID.m_objItemID.m_objFolderID.m_strFolderID].MailList.ContainsKey(((MailID)p_objAttachmentID.m_objItemID).GetUniqueID()))
                {
                    strAttachmentFilePath = m_folderList[p_objAttachmentID.m_objItemID.m_objFolderID.m_strFolderID].MailList[((MailID)p_objAttachmentID.m_objItemID).GetUniqueID()].EmlFileName;
                    objMailManipulator = new MailManipulator();
                    // MailManipulator reads the attachment out of the mail's EML file, using the
                    // folder path and the reader's destination path.
                    objAttachment = objMailManipulator.GetAttachment(strAttachmentFilePath, p_objAttachmentID, m_folderList[p_objAttachmentID.m_objItemID.m_objFolderID.m_strFolderID].foder.m_folderPath, m_DestinationPath);
                }

            }
            catch (Exception excGeneral)
            {
                m_objLogFile.LogError(CLASS_NAME, " [GetAttachment] ", excGeneral);
            }
            strAttachmentFilePath = null;
            objMailManipulator = null;
            return objAttachment; //< Received attachment.
        }

        /// <summary>
        /// Multiple extract mail attachment utility function.
        /// </summary>
        /// <param name="p_objAttachmentIds">Multiple attachment data.</param>
        /// <returns>Number of attachments found.</returns>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint u32TotalAttachments = 0; //< Total number of attachments extracted.
            Attachment objattachment = null; //< Extracted mail attachment.

            // m_bStopProcess is checked before each ID, so IDs after a stop request are not read
            // and the count covers only earlier ones.
            foreach (AttachmentID objattachmentID in p_objAttachmentIds)
            {
                if (m_bStopProcess)
                {
                    break;
                }

                objattachment = GetAttachment(objattachmentID);
                // An attachment is counted only when it was found and a subscriber received it;
                // with no eGetAttachment handler the method returns 0 even if attachments exist.
                if (eGetAttachment != null && objattachment != null)
                {
                    eGetAttachment(objattachment);  //< Attachment as parameter into the event.
                    u32TotalAttachments++; //< Increment total attachments.
                }
            }
            // GetAttachment returns null while paused, so a paused run delivers nothing; the pulse
            // after the loop wakes any thread waiting for the batch to stop.
            if (m_bPauseProcess)
            {
                m_StopingEvent.Set();
                m_StopingEvent.Reset();
            }
            return u32TotalAttachments;
        }

        /// <summary>
        /// Gets the items of a folder.
        /// </summary>
        /// <param name="p_objFolderIds">Folder ID.</param>
        /// <returns>Number of folder items.</returns>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            // Folder item listing is delegated to processFolderItems, with null as its first
            // argument.
            return processFolderItems(null, p_objFolderIds);
        }

        /// <summary>
        /// To get the mail for a specific Mail ID.
        /// </summary>
        /// <param name="p_objMailId">Mail ID to get mail.</param>
        /// <returns>Mail.</returns>
        public Mail GetMail(MailID p_objMailId)
        {
            // Single-mail lookups go through the same ProcessMAIL path as GetMailList.
            return ProcessMAIL(null, p_objMailId);
        }

        /// <summary>
        /// Processes the mails for the mail IDs specified.
        /// </summary>
        /// <param name="p_objMailId">Mail IDs to process.</param>
        /// <returns>Number of mails notified.</returns>
        public uint GetMailList(MailID[] p_objMailId)
        {
            uint u32TotalMails = 0;
            Mail objMail = null;
            foreach (MailID mailid in p_objMailId)
            {
                if (m_bStopProcess)
                {
                    break;
                }

                objMail = ProcessMAIL(null, mailid);
                // m_bStopProcess is checked again after ProcessMAIL, so a mail finished after a
                // stop request is neither delivered nor counted.
                if (eGetMail != null && objMail != null && !m_bStopProcess)
                {
                    u32TotalMails++;
                    eGetMail(objMail);  //< Mail as parameter into the event.                    
                }
            }
            if (m_bPauseProcess)
            {
                m_StopingEvent.Set();
                m_StopingEvent.Reset();
            }
            return u32TotalMails;
        }

        /// <summary>
        /// To get the reader GUID.
        /// </summary>
        /// <returns>Reader GUID.</returns>
        public Guid GetReaderGuid()
        {
            // Holds the value restored by DeSerialize, or the field's current value if no restore
            // has run.
            return m_ReaderGuid;
        }

        /// <summary>
        /// Gets the reader sub type.
        /// </summary>
        /// <returns>Returns null always.</returns>
        public String GetReaderSubType()
        {
            return null;
        }

        /// <summary>
        /// Rests all the values.
        /// </summary>
        public void Reset()
        {
            try
            {
                // The stop flag is cleared and the connection is assumed up again; m_bPauseProcess
                // is left as it is. The event is pulsed so threads waiting on it can go on.
                m_bStopProcess = false;
                m_bInternetConnection = true;
                if (m_StopingEvent != null)
                {
                    m_StopingEvent.Set();
                    m_StopingEvent.Reset();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "Reset", ex);
            }
        }

        /// <summary>
        /// Read congigurable value from the config file.
        /// </summary>
        public void ReadConfigValue()
        {
            try
            {
                // Each key has its own try, so one bad value does not stop the rest; a missing key
                // keeps the field's existing value, and a non-numeric value makes Convert.ToInt32
                // throw, which is logged and leaves the field unchanged.
                try
                {
                    if (ConfigurationManager.AppSettings["ThrottlingValue"] != null)
                        DEFAULT_KBPS = Convert.ToInt32(ConfigurationManager.AppSettings["ThrottlingValue"].ToString());
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
                }

                try
                {
                    if (ConfigurationManager.AppSettings["ReceiveTimeOut"] != null)
                        RECEIVE_tIMEOUT = Convert.ToInt32(ConfigurationManager.AppSettings["ReceiveTimeOut"].ToString());
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
                }

                try
                {
                    if (ConfigurationManager.AppSettings["UseOneDayBeforeFromDate"] != null)
                    {
                        // The comparison ignores case, so "True" or "TRUE" enable the flag and any
                        // other present value turns it off.
                        if (ConfigurationManager.AppSettings["UseOneDayBeforeFromDate"].ToString().ToLower().Equals("true"))
                            isUseOneDayBefore_FromDate = true;
                        else
                            isUseOneDayBefore_FromDate = false;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
                }

                try
                {
                    if (ConfigurationManager.AppSettings["IsUseMAXValueForReadTimeout"] != null)
                    {
                        if (ConfigurationManager.AppSettings["IsUseMAXValueForReadTimeout"].ToString().ToLower().Equals("true"))
                            isUse_Max_Value = true;
                        else
                            isUse_Max_Value = false;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
            }

            try
            {
                // The key name is matched exactly as spelled, "ThreradCount".
                if (ConfigurationManager.AppSettings["ThreradCount"] != null)
                {
                    m_MaxThreadCount = System.Convert.ToInt32(ConfigurationManager.AppSettings["ThreradCount"]);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
            }
            try
            {
                if (ConfigurationManager.AppSettings["MaxTryCount"] != null)
                {
                    m_MaxTriedCount = System.Convert.ToInt32(ConfigurationManager.AppSettings["MaxTryCount"]);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadConfigValue", ex);
            }
        }

        /// <summary>
        /// Calcualte the throttle value.
        /// </summary>
        public void CalcualteThrottling()
        {
            long DEFAULT_KBPS_Value;

            try
            {
                // In time-slot mode only m_ThrottleValueList and the throttling flag are rebuilt;
                // m_ThrottleValue keeps its earlier value.
                if (m_downLoadParams.IsUseTimeSloatThrottleList)
                {
                    GenerateThrottleList(m_downLoadParams);
                }
                else
                {
                    // A nonzero kbps is divided by 8 and multiplied by 1024, both in integer
                    // arithmetic. Example: 1000 becomes 125, then 128000. Values below 8 become 0
                    // after the division.
                    if (m_downLoadParams.Throttlingkbps != 0)
                    {
                        DEFAULT_KBPS_Value = m_downLoadParams.Throttlingkbps;
                        DEFAULT_KBPS_Value = DEFAULT_KBPS_Value / 8;
                        DEFAULT_KBPS_Value = DEFAULT_KBPS_Value * 1024;
                        m_bIsApplyThrottling = true;
                    }
                    else
                    {
                        // A zero kbps falls back to DEFAULT_KBPS, which ReadConfigValue may have
                        // set from "ThrottlingValue"; it is multiplied by 1024 without the
                        // division by 8, and throttling is turned off.
                        DEFAULT_KBPS_Value = this.DEFAULT_KBPS;
                        DEFAULT_KBPS_Value = DEFAULT_KBPS_Value * 1024;
                        m_bIsApplyThrottling = false;
                    }
                    float ThrottlingPercentage;
                    // The cast truncates, so a percentage such as 0.5 counts as zero and
                    // DEFAULT_PERCENT is used instead.
                    if ((int)m_downLoadParams.ThrottlingPercentage != 0)
                        ThrottlingPercentage = m_downLoadParams.ThrottlingPercentage;
                    else
                        ThrottlingPercentage = this.DEFAULT_PERCENT;

                    // The long is divided by 100 before the float multiply. Example: 128000 / 100
                    // = 1280, times 50 gives 64000.
                    m_ThrottleValue = (int)((DEFAULT_KBPS_Value / 100) * ThrottlingPercentage);
                }
            }
            catch (Exception ex)
            {
                // A null m_downLoadParams throws here and is logged, leaving m_ThrottleValue and
                // the flag unchanged.
                m_objLogFile.LogError(CLASS_NAME, "CalcualteThrottling", ex);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// To to check the internet connection.
        /// </summary>
        /// <returns>True if internet connection is established.</returns>
        private bool InternetConnectionCheck()
        {
            try
            {
                // Only a DNS lookup of the host in "InternetCheckUrl" is made, not a request. A
                // missing key makes the Uri constructor throw, and that counts as no connection
                // like any lookup failure.
                System.Net.Dns.GetHostEntry(new Uri(ConfigurationManager.AppSettings["InternetCheckUrl"]).Host);
                m_bInternetConnection = true;
                return true;
            }
            catch (Exception ex)
            {
                m_bInternetConnection = false;
                m_objLogFile.LogError(CLASS_NAME, "InternetConnectionCheck()", ex);
                return false;
            }
        }

        /// <summary>
        /// Logs in to the IMAP account.
        /// </summary>
        /// <returns>True if sucessfully logged in.</returns>
        public bool LoginChilkat()
        {
            Chilkat.Imap objImap = new Chilkat.Imap();
            string glCode = "YOUR-CHILKAT-UNLOCK-CODE";

            Chilkat.Global oglobal = new Chilkat.Global();
            bool b = oglobal.UnlockBundle(glCode);

            // Port 993 with Ssl set means TLS from the start of the connection, the usual IMAPS
            // setup.
            objImap.Port = 993;
            objImap.Ssl = true;
            // The IMAP server host is read from the "ServerType" config key through
            // GetSettingValue.
            bool success = objImap.Connect(GetSettingValue("ServerType"));

            if (!success)
            {
                // When the connect fails, Chilkat's error text goes to the console, the login
                // block is skipped and false is returned.
                Console.WriteLine(objImap.LastErrorText);
            }
            try
            {
                objImap.Ssl = true;

                // Login
                if (success)
                {
                    // Logs in with the user name and password restored by DeSerialize. On success
                    // the connected session is stored in imapChilkatCommon.imap for later use; on
                    // failure it is disconnected.
                    success = objImap.Login(m_sUserName, m_sPassword);
                    if (success)
                    {
                        imapChilkatCommon.imap = objImap;
                    }
                    else
                        objImap.Disconnect();
                }
            }
            catch (System.Exception)
            {
                // Any exception during login disconnects and reports failure.
                objImap.Disconnect();
                return false;
            }
            return success;
        }

        /// <summary>
        /// Read the contents of the config file.
        /// </summary>
        /// <param name="keyName">Key value to be sent.</param>
        /// <returns>Value of the respective key.</returns>
        public static string GetSettingValue(string keyName)
        {

            string sReturnValue = null;

            try
            {
                // The config file is opened fresh on each call instead of using the cached
                // AppSettings, and a protected appSettings section is decrypted in memory before
                // the value is read.
                System.Configuration.Configuration exeConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                ConfigurationSection section = exeConfiguration.GetSection("appSettings");
                KeyValueConfigurationCollection appSetting = null;
                appSetting = exeConfiguration.AppSettings.Settings;
                if (appSetting.Count > 0)
                {
                    if (section.SectionInformation.IsProtected)
                        section.SectionInformation.UnprotectSection();

                    // A missing key gives a null element, so .Value throws; the exception is
                    // logged and null is returned. Because this method is static, m_objLogFile
                    // must be a static field.
                    sReturnValue = appSetting[keyName].Value;

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CloudMailReader", "GetSettingValue", ex);
            }
            finally
            {

            }

            return sReturnValue;
        }

        /// <summary>
        /// Thread to scan the mail.
        /// </summary>
        /// <param name="p_objScanParams">Scan parameters.</param>
        /// <returns>True if successfully extracted.</returns>
        public bool Scan(TORTEZA.MailExaminerCommon.ScanParams p_objScanParams)
        {
            bool bValue = false;
            string strMethodName = "Scan";
            try
            {
                // Login comes first, so a failed login returns false before config values or
                // throttling are computed.
                if (!LoginChilkat())
                    return false;
                // ReadConfigValue must run before CalcualteThrottling so the configured
                // DEFAULT_KBPS is used, and m_downLoadParams must be stored before it because
                // CalcualteThrottling reads that field.
                ReadConfigValue();
                // Scan parameters of another type throw InvalidCastException, which is caught, and
                // false is returned.
                m_downLoadParams = (DownloadParams)p_objScanParams;
                CalcualteThrottling();
                bValue = StartDownloadingMails(m_downLoadParams);
            }
            catch (Exception excGeneral)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, excGeneral);
                return false;
            }
            // The exit message is written only when no exception was thrown.
            m_objLogFile.LogInformation(CLASS_NAME + ":" + strMethodName + " Out Scan Method.");

            return bValue;
        }

        #region Throtlling updated
        /// <summary>
        /// Generate throttle list.
        /// </summary>
        /// <param name="downloadParam">Download parameters for throttling.</param>
        private void GenerateThrottleList(DownloadParams downloadParam)
        {
            ThrottleEntry objEntry = null;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + ":GenerateThrottleList In GenerateThrottleList Method.");
                // A null or empty list turns throttling off and leaves any earlier
                // m_ThrottleValueList in place; otherwise a new list replaces it.
                if (downloadParam.ThrottleValueList != null && downloadParam.ThrottleValueList.Length > 0)
                {
                    m_ThrottleValueList = new System.Collections.Generic.List<ThrottleEntry>();
                    foreach (var throttleOptionItem in downloadParam.ThrottleValueList)
                    {
                        // Null slots are skipped, so a list holding only nulls produces an empty
                        // list and turns throttling off.
                        if (throttleOptionItem == null)
                        {
                            continue;
                        }
                        // Each slot gets its own rate from its own kbps and percentage, using the
                        // same arithmetic as CalcualteThrottling.
                        int ThrottleValue = CalculateThrottleValue(throttleOptionItem.Throttlingkbps, throttleOptionItem.ThrottlingPercentage);

                        objEntry = new ThrottleEntry();
                        objEntry.StartTime = throttleOptionItem.StartTime;
                        objEntry.EndTime = throttleOptionItem.EndTime;
                        objEntry.ThrottleValue = ThrottleValue;
                        m_ThrottleValueList.Add(objEntry);
                    }

                    if (m_ThrottleValueList.Count == 0)
                        m_bIsApplyThrottling = false;
                    else
                        m_bIsApplyThrottling = true;
                }
                else
                    m_bIsApplyThrottling = false;

            }
            catch (Exception ex)
            {

                m_objLogFile.LogError(CLASS_NAME, "GenerateThrottleList", ex);
            }
            m_objLogFile.LogInformation(CLASS_NAME + ":GenerateThrottleList Out GenerateThrottleList Method.");
        }

        /// <summary>
        /// To calcualte the throttle value.
        /// </summary>
        /// <param name="Throttlingkbps">Thottling kbps value.</param>
        /// <param name="ThrottlingPercentage">Throttling Percentage.</param>
        /// <returns>Return thottleValue. </returns>
        private int CalculateThrottleValue(long Throttlingkbps, float ThrottlingPercentage)
        {
            int ThrottleValue = 0;
            try
            {
                if (Throttlingkbps != 0)
                {
                    // Example: 800 kbps at 25% gives 800 / 8 = 100, then 102400; 102400 / 100 =
                    // 1024, times 25 gives 25600.
                    Throttlingkbps = Throttlingkbps / 8;
                    Throttlingkbps = Throttlingkbps * 1024;
                }
                else
                {
                    // A zero rate falls back to DEFAULT_KBPS times 1024, without the division by
                    // 8.
                    Throttlingkbps = this.DEFAULT_KBPS;
                    Throttlingkbps = Throttlingkbps * 1024;
                }
                // The cast truncates, so any percentage below 1 uses DEFAULT_PERCENT.
                if ((int)ThrottlingPercentage == 0)
                    ThrottlingPercentage = this.DEFAULT_PERCENT;
                ThrottleValue = (int)((Throttlingkbps / 100) * ThrottlingPercentage);
            }
            catch (Exception ex)
            {
                // On an exception the method returns 0.
                m_objLogFile.LogError(CLASS_NAME, "[CalculateThrottleValue] ", ex);
            }
            return ThrottleValue;
        }

        /// <summary>
        /// Looks up the local area connection network interface.
        /// </summary>
        private void CalculateTheThrottleValue()
        {
            NetworkInterface objLANCard = null;
            try
            {

                foreach (var obj in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Names are lowered before the comparison, so any casing of "local area
                    // connection" matches, and the loop stops at the first match.
                    if (obj.Name.ToLower() == "local area connection")
                    {
                        objLANCard = obj;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "[CalculateTheThrottleValue] ", ex);
            }
            objLANCard = null;
        }
        #endregion 


        #endregion
    }
}
