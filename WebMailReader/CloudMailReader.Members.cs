using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Logger;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.WebMailReader
{
    /// <summary>
    /// The CloudMailReader's event names, ICloudReader/IReader2 members, reconnects, UID searches and failed-mail list
    /// </summary>
    public partial class CloudMailReader : ICloudReaderExtended
    {
        #region Events
        static CloudMailReader()
        {
            m_objLogFile = new ExceptionLogger("CloudMailReader");
        }

        // Two more names the interface's events are raised under.
        private MailFound mailFound => eGetMail;
        private UpdatePercentage MailboxDownloadingCompletionPercentageUpdate => eGetPercentage;
        // Network lost (1) / back (0): nothing outside the reader listens.
        private Action<object> networkStateChanged;

        private CalendarFound calendarFound;
        private ContactFound contactFound;
        private DistributionListFound distListFound;
        private JournalFound journalFound;
        private NoteFound noteFound;
        private TaskFound taskFound;

        public event GetDownloadedUIDListForFolder eGetDownloadedUIDListForFolder;

        event NetworkFailure ICloudReader.eveNetworkFailure
        {
            add { eventNetWorkFailure += value; }
            remove { eventNetWorkFailure -= value; }
        }
        #endregion

        #region ICloudReader
        public Mail GetMail(DownloadParams p_oDownloadParams, string MailId)
        {
            return ProcessMAIL(null, MailID.GetMailIDObject(MailId));
        }

        public bool StopProcess(ClsStopProcessParams p_StopProcessParams)
        {
            return StopProcess();
        }

        public void Reset(ClsStopProcessParams p_StopProcessParams)
        {
            Reset();
        }
        #endregion

        #region IReader2: the cloud reader reads mail only
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs) { return 0; }
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs) { return 0; }
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs) { return 0; }
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs) { return 0; }
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs) { return 0; }
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistributionListIDs) { return 0; }
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID) { return null; }
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID) { return null; }
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID) { return null; }
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID) { return null; }
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID) { return null; }
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID) { return null; }
        #endregion

        #region Connection
        /// <summary>
        /// Logs in again on a new connection when the current one is lost.
        /// </summary>
        private bool RETRY_Connection(ref SslStream p_sslStream)
        {
            try
            {
                if (m_tcpClient != null && m_tcpClient.Connected && p_sslStream != null && p_sslStream.CanWrite)
                    return true;
                if (!InternetConnectionCheck())
                    return false;
                closeTCPConnection();
                return AuthenticateAndLogin(ref p_sslStream);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "RETRY_Connection", ex);
            }
            return false;
        }

        /// <summary>
        /// Logs in again and selects the folder.
        /// </summary>
        private bool retryConnection(string p_strFolderName, ref SslStream p_sslStream)
        {
            ReceiveResponseParams l_objParams = null;
            try
            {
                if (!RETRY_Connection(ref p_sslStream))
                    return false;
                l_objParams = new ReceiveResponseParams();
                l_objParams.command = "$ SELECT " + p_strFolderName + "\r\n";
                l_objParams.ssl = p_sslStream;
                receiveResponse(l_objParams);
                return l_objParams.result;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "retryConnection", ex);
            }
            return false;
        }

        /// <summary>
        /// Downloads one mail again on a download thread's connection.
        /// </summary>
        private ReceiveResponseParams retryDownloading(string p_strUID, string p_strFolderName, string p_strEmlPath, ref TcpClient p_tcpClient, ref SslStream p_sslStream)
        {
            ReceiveResponseParams l_objParams = null;
            try
            {
                if ((p_tcpClient == null || !p_tcpClient.Connected) && !retryTCPConnectionEmail(ref p_tcpClient, ref p_sslStream))
                    return null;
                SelectFolder(p_strFolderName, ref p_sslStream, ref p_tcpClient, ref l_objParams);
                if (!l_objParams.result)
                    return null;
                if (File.Exists(p_strEmlPath))
                    File.Delete(p_strEmlPath);
                l_objParams = new ReceiveResponseParams();
                l_objParams.command = "$ UID FETCH " + p_strUID + " body[]\r\n";
                l_objParams.ssl = p_sslStream;
                l_objParams.bAppendDataTofile = true;
                l_objParams.fileName = p_strEmlPath;
                l_objParams.f_uid = p_strUID;
                receiveResponseForMailMessage(ref p_tcpClient, l_objParams);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "retryDownloading", ex);
            }
            return l_objParams;
        }
        #endregion

        #region UIDs
        /// <summary>
        /// UIDs of the selected folder with their Read/Unread flag. Mails already downloaded are skipped by
        /// the folder's MailList; on failure the list is asked for once more.
        /// </summary>
        private Dictionary<string, string> GetUIDList(bool p_bResumeDownloading, string p_strLastDownloadedUid, SslStream p_sslStream)
        {
            Dictionary<string, string> l_dictUids = null;
            List<string> l_lstAll = null;
            List<string> l_lstUnseen = null;
            try
            {
                l_lstAll = UidSearch(p_sslStream, "ALL");
                if (l_lstAll != null)
                    l_lstUnseen = UidSearch(p_sslStream, "UNSEEN");
                if (l_lstUnseen == null)
                {
                    if (UidList_Retried)
                        return null;
                    UidList_Retried = true;
                    return GetUIDList(p_bResumeDownloading, p_strLastDownloadedUid, p_sslStream);
                }
                l_dictUids = new Dictionary<string, string>();
                foreach (string l_strUid in l_lstAll)
                    l_dictUids[l_strUid] = (l_lstUnseen.Contains(l_strUid) ? Flags.Unread : Flags.Read).ToString();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetUIDList", ex);
            }
            return l_dictUids;
        }

        /// <summary>
        /// True when the mail's sent date lies in the download's date filter.
        /// </summary>
        private bool ApplyDateFilterBeforeDownloading(SslStream p_sslStream, string p_strUid)
        {
            DateTime l_dtFrom;
            List<string> l_lstUids = null;
            try
            {
                l_dtFrom = DateTime.Parse(m_downLoadParams.FromFilterDate);
                if (isUseOneDayBefore_FromDate)
                    l_dtFrom = l_dtFrom.AddDays(-1);
                l_lstUids = UidSearch(p_sslStream, "UID " + p_strUid + " SENTSINCE " + l_dtFrom.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture)
                    + " SENTBEFORE " + DateTime.Parse(m_downLoadParams.ToFilterDate).AddDays(1).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ApplyDateFilterBeforeDownloading", ex);
            }
            return l_lstUids != null && l_lstUids.Contains(p_strUid);
        }

        /// <summary>
        /// UIDs of the selected folder that match the search criteria, null when the search fails.
        /// </summary>
        private List<string> UidSearch(SslStream p_sslStream, string p_strCriteria)
        {
            ReceiveResponseParams l_objParams = new ReceiveResponseParams();
            l_objParams.command = "$ UID SEARCH " + p_strCriteria + "\r\n";
            l_objParams.ssl = p_sslStream;
            string l_strResponse = receiveResponse(l_objParams);
            if (!l_objParams.result || l_strResponse == null)
                return null;
            return new List<string>(Regex.Match(l_strResponse, @"^\* SEARCH([ \d]*)", RegexOptions.Multiline).Groups[1].Value
                .Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
        #endregion

        #region Mails
        /// <summary>
        /// Keeps a mail whose download failed for the retries.
        /// </summary>
        private void AddUidInvalidList(string p_strFolderName, FolderID p_objFolderId, string p_strEmlFileName, MailID p_objMailId, string p_strUid)
        {
            ImproperMailInfo l_objInfo = new ImproperMailInfo();
            try
            {
                l_objInfo.UID = p_strUid;
                l_objInfo.FolderName = p_strFolderName;
                l_objInfo.FolderId = p_objFolderId;
                l_objInfo.FolderPath = m_folderList[p_objFolderId.m_strFolderID].foder.m_folderPath;
                l_objInfo.EMLPath = p_strEmlFileName;
                lock (m_InvalidMailList)
                {
                    if (!m_InvalidMailList.ContainsKey(p_objMailId.GetUniqueID()))
                        m_InvalidMailList.Add(p_objMailId.GetUniqueID(), l_objInfo);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "AddUidInvalidList", ex);
            }
        }

        /// <summary>
        /// Removes the server's timing note "(0.001 + 0.000 secs)" from a response.
        /// </summary>
        private void RemovetimeStamp(ref string p_strResponse)
        {
            p_strResponse = Regex.Replace(p_strResponse, @" \(\d+\.\d+ \+ \d+\.\d+(\s\+\s\d+\.\d+)? secs\)", "");
        }

        /// <summary>
        /// Deletes a downloaded mail from the selected folder. On Gmail it is copied to the trash first and the
        /// copy's UID is returned, for DeleteMailsFromTrash; null elsewhere.
        /// </summary>
        private string deleteTheMailAfterDownloadComplete(SslStream p_sslStream, string p_strUid)
        {
            string l_strTrashUid = null;
            ReceiveResponseParams l_objParams = null;
            Match l_objMatch = null;
            try
            {
                l_objParams = new ReceiveResponseParams();
                l_objParams.command = "$ UID COPY " + p_strUid + " \"[Gmail]/Trash\"\r\n";
                l_objParams.ssl = p_sslStream;
                l_objMatch = Regex.Match(receiveResponse(l_objParams) ?? "", @"COPYUID \d+ \d+ (\d+)");
                if (l_objParams.result && l_objMatch.Success)
                    l_strTrashUid = l_objMatch.Groups[1].Value;

                l_objParams = new ReceiveResponseParams();
                l_objParams.command = "$ UID STORE " + p_strUid + " +FLAGS.silent (\\Deleted)\r\n";
                l_objParams.ssl = p_sslStream;
                receiveResponse(l_objParams);

                l_objParams = new ReceiveResponseParams();
                l_objParams.command = "$ UID EXPUNGE " + p_strUid + "\r\n";
                l_objParams.ssl = p_sslStream;
                receiveResponse(l_objParams);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "deleteTheMailAfterDownloadComplete", ex);
            }
            return l_strTrashUid;
        }
        #endregion
    }
}
