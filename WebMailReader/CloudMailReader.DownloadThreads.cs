/*
 * Downloads IMAP mail over SSL sockets in parallel batches of UIDs and passes each parsed message
 * to the eGetMail event. downloadInvalidMails splits m_InvalidMailList into batches and queues
 * each batch to the thread pool through startIteration, which runs iterateMailIDList. Each worker
 * opens its own TCP/SSL connection, logs in, SELECTs the folder, fetches every UID into an .eml
 * file and parses it with ProcessMail. Workers record delivered mails in m_folderList and put
 * failed ones into m_InvalidMailList. The dispatcher raises m_intThreadCounter before it queues a
 * batch, and startIteration's finally block lowers it and sets m_ManualResetEvent; together these
 * cap the number of live workers at m_MaxThreadCount. All workers share m_bStopProcess,
 * LastErrorCode and m_DemoMailCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using System.Net.Security;
using System.Security.Authentication;
using System.Timers;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Chilkat;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;


namespace TORTEZA.WebMailReader
{
    public partial class CloudMailReader : ICloudReaderExtended
    {
        /// <summary>
        /// Retries the mails held in m_InvalidMailList by grouping their UIDs into batches and
        /// running each batch on a thread-pool worker. It blocks until every worker it queued has
        /// finished, so the caller sees the combined result through LastErrorCode and the shared
        /// lists. Errors are logged and never rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void downloadInvalidMails(ref ReceiveResponseParams f_params, FolderID p_folderId, string folderName, string folderPath, Boolean ResumeDownloading)
        {
            try
            {
                // The keys are copied into an array first because workers remove entries from
                // m_InvalidMailList while this loop runs, and enumerating the live dictionary
                // would then fail.
                string[] keys = null;
                keys = new string[m_InvalidMailList.Count];
                m_InvalidMailList.Keys.CopyTo(keys, 0);
                int keyCount = m_InvalidMailList.Count;
                // The batch size is a tenth of the key count, held between 10 and 25. For example,
                // 50 keys give 5, which is raised to 10; 150 keys give 15; 400 keys give 40, which
                // is capped at 25.
                int chunk = keyCount / 10;
                if (chunk > 25)
                    chunk = 25;
                if (chunk < 10)
                    chunk = 10;


                // Collects the UID-to-flag pairs for the batch being built. It is copied into each
                // ThreadData and cleared, so one dictionary is reused for every batch.
                Dictionary<string, string> mailids = new Dictionary<string, string>();
                int mCount = 0;
                int tCount = 0;
                foreach (string str in keys)
                {
                    try
                    {
                        ImproperMailInfo iMailInfo = new ImproperMailInfo();
                        lock (m_InvalidMailList)
                        {
                            // An entry that a worker has already removed since the snapshot was
                            // taken is skipped.
                            if (!m_InvalidMailList.TryGetValue(str, out iMailInfo))
                                continue;
                        }
                        // Once the demo counter reaches 100, batching stops and no further work is
                        // queued.
                        if (m_IsDemo)
                            if (m_DemoMailCount >= 100)
                            {
                                LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                                break;
                            }
                        // The flag is stored as the enum's name text, and iterateMailIDList
                        // compares it with Flags.Unread.ToString(). If two entries share a UID,
                        // Add throws; the catch below logs it and that entry is left out of the
                        // batch.
                        if (iMailInfo.Unread)
                            mailids.Add(iMailInfo.UID, Flags.Unread.ToString());
                        else
                            mailids.Add(iMailInfo.UID, Flags.Read.ToString());
                        mCount = mCount + 1;
                        // A full batch is handed off. mCount restarts at zero, and tCount only
                        // counts the batches sent.
                        if (mCount == chunk)
                        {
                            tCount = tCount + 1;
                            mCount = 0;
                            // A worker slot is reserved before queueing. When the count reaches
                            // m_MaxThreadCount, the event is reset and the loop waits; each worker
                            // sets the event as it finishes, and the loop re-checks the counter
                            // after every wake-up.
                            if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                            {
                                m_ManualResetEvent.Reset();
                                while (m_intThreadCounter >= m_MaxThreadCount) m_ManualResetEvent.WaitOne();
                            }

                            // The stop check comes after the slot is reserved, so the slot is
                            // released here, because no worker will run to release it.
                            if (m_bStopProcess)
                            {
                                m_objLogFile.LogInformation("downloadInvalidMails() ::::Error Set as : :: DownloadingStopExplicitly");
                                LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                                Interlocked.Decrement(ref m_intThreadCounter);
                                break;
                            }

                            ThreadData tempThreadData = new ThreadData();
                            tempThreadData._Params = f_params;
                            tempThreadData.folderId = p_folderId;
                            tempThreadData.folderName = folderName;
                            tempThreadData.folderPath = folderPath;
                            // A copy is required because mailids is cleared on the next line and
                            // refilled for the following batch.
                            tempThreadData.mailIDDictionary = new Dictionary<string, string>(mailids);
                            mailids.Clear();
                            tempThreadData.destinationPath = m_DestinationPath;
                            tempThreadData.downLoadParams = m_downLoadParams;
                            tempThreadData.ResumeDownload = ResumeDownloading;
                            // startIteration is the entry point rather than iterateMailIDList,
                            // because its finally block gives the reserved slot back.
                            WaitCallback waitCallback = new WaitCallback(startIteration);
                            ThreadPool.QueueUserWorkItem(waitCallback, tempThreadData);
                        }
                        iMailInfo = null;

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, "downloadInvalidMails()foreach :::", ex);
                    }
                }
                // Sends the final batch, which is smaller than chunk. It uses the same slot
                // reservation as the full batches.
                if (mailids.Count > 0)
                {
                    if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                    {
                        m_ManualResetEvent.Reset();
                        while (m_intThreadCounter >= m_MaxThreadCount) m_ManualResetEvent.WaitOne();
                    }

                    ThreadData tempThreadData = new ThreadData();
                    tempThreadData._Params = f_params;
                    tempThreadData.folderId = p_folderId;
                    tempThreadData.folderName = folderName;
                    tempThreadData.folderPath = folderPath;
                    tempThreadData.mailIDDictionary = new Dictionary<string, string>(mailids);
                    mailids.Clear();
                    tempThreadData.destinationPath = m_DestinationPath;
                    tempThreadData.downLoadParams = m_downLoadParams;
                    tempThreadData.ResumeDownload = ResumeDownloading;
                    WaitCallback waitCallback = new WaitCallback(startIteration);
                    ThreadPool.QueueUserWorkItem(waitCallback, tempThreadData);

                }
                // Waits until every queued worker has decremented the counter back to zero. Each
                // worker's Set call wakes this loop so it can re-check the counter.
                m_ManualResetEvent.Reset();
                while (m_intThreadCounter > 0) m_ManualResetEvent.WaitOne();
            }
            catch (Exception err)
            {
                m_objLogFile.LogError(CLASS_NAME, "downloadInvalidMails()", err);
                m_objLogFile.LogError(CLASS_NAME, "downloadInvalidMails() :: StackTrace :: ", err.StackTrace);
            }

        }

        /// <summary>
        /// Worker body for one batch. It connects and logs in on a private socket, selects the
        /// folder, then downloads, parses and delivers each UID in the batch. On failure a UID is
        /// skipped, recorded in SkippedUids or added to m_InvalidMailList. The finally block always
        /// logs out and closes this worker's connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void iterateMailIDList(object p_ThreadObj)
        {
            TcpClient p_tcpClient = null;
            string p_FolderName = null;
            Dictionary<string, string> mailIDDictionary = new Dictionary<string, string>();
            SslStream p_SslStream = null;
            FolderID folderId = null;            
            ReceiveResponseParams f_RespParams = null;
            string folderPath = null;
            string destinationPath = null;
            MailManipulator objMailManipulator = null;
            MailID mailidObj = null;
            bool resumeDownload = false;

            try
            {
                // Unpacks the batch. Destination path and download parameters are written back to
                // the shared fields on every worker; the dispatcher passes the same values to all
                // of them.
                folderId = ((ThreadData)p_ThreadObj).folderId;
                p_FolderName = ((ThreadData)p_ThreadObj).folderName;
                folderPath = ((ThreadData)p_ThreadObj).folderPath;
                m_DestinationPath = ((ThreadData)p_ThreadObj).destinationPath;
                m_downLoadParams = ((ThreadData)p_ThreadObj).downLoadParams;
                mailIDDictionary = ((ThreadData)p_ThreadObj).mailIDDictionary;
                resumeDownload = ((ThreadData)p_ThreadObj).ResumeDownload;
                
                // A worker that starts after the demo cap is reached does no network work.
                if (m_IsDemo)
                    if (m_DemoMailCount >= 100)
                    {
                        LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                        return;
                    }

                // On a failed connect the code tries retryTCPConnectionEmail; otherwise it wraps
                // the stream in SSL with a 120000 ms (two-minute) read timeout and logs in. The
                // login result is not checked here; the connection and stream state are checked
                // instead.
                CreateTCPForEmails(ref p_tcpClient);
                //Check connection
                if (p_tcpClient.Connected == false)
                {
                    //Retry connection
                    retryTCPConnectionEmail(ref p_tcpClient, ref p_SslStream);
                }
                else
                {
                    p_SslStream = new SslStream(p_tcpClient.GetStream());
                    p_SslStream.ReadTimeout = 120000;
                    AuthenticateAndLoginforEmail(ref p_tcpClient, ref p_SslStream);
                }


                if (m_bStopProcess)
                {
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                    return;
                }

                if (!InternetConnectionCheck())
                {
                    m_objLogFile.LogInformation(CLASS_NAME + " iterateMailIDList : :: NetworkNotAvaliable");
                    LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                    return;
                }

                // If the connection dropped during login, one reconnect is tried. If the reconnect
                // fails, or leaves an unreadable stream, the worker ends and the finally block
                // cleans up.
                if (p_tcpClient.Connected == false)
                {
                    if (!(retryTCPConnectionEmail(ref p_tcpClient, ref p_SslStream) && p_SslStream.CanRead && p_tcpClient.Connected))
                        return;
                }

                if (p_tcpClient.Connected == true && p_SslStream.CanRead)
                {                    
                    // When SELECT fails, f_RespParams still holds the SELECT command, so each pass
                    // of this loop sends SELECT again. It tries at most 3 times and gives up on
                    // the worker if the network is down.
                    SelectFolder(p_FolderName, ref p_SslStream,ref p_tcpClient,ref f_RespParams);
                    if (!f_RespParams.result)
                    {
                        for (int i = 0; i < 3; i++)
                        {

                            if (!InternetConnectionCheck())
                            {
                                m_objLogFile.LogInformation(CLASS_NAME + " iterateMailIDList : :: NetworkNotAvaliable");
                                LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                                return;
                            }
                            receiveResponseForEmail(ref p_tcpClient, f_RespParams);

                            if (f_RespParams.result)
                            {
                                break;
                            }
                        }
                    }

                    // Each UID is handled on its own. An exception is logged and the loop moves
                    // on, so one bad message does not end the batch.
                    foreach (string p_UID in mailIDDictionary.Keys)
                    {
                        try
                        {
                            if (m_IsDemo)
                                if (m_DemoMailCount >= 100)
                                {
                                    LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                                    break;
                                }
                            
                            m_objLogFile.LogInformation(CLASS_NAME + " DownloadFolderMails Current UID IS --->" + p_UID);
                            if (m_bStopProcess)
                            {
                                LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                                break;
                            }

                            // checkInternet updates the shared state that the next two checks
                            // read. A network error code or lost connection ends the batch for
                            // this worker.
                            checkInternet();

                            if (LastErrorCode == ErrorCode_Messages.NetworkDisconnect ||
                                LastErrorCode == ErrorCode_Messages.NetWorkBusy)
                            {
                                break;
                            }

                            if (!m_bInternetConnection)
                            {
                                break;
                            }

                            // If reconnecting fails, only this UID is skipped. The next UID tries
                            // to reconnect again.
                            if (p_tcpClient.Connected == false)
                            {
                                if (!(retryTCPConnectionEmail(ref p_tcpClient, ref p_SslStream) && p_SslStream.CanRead && p_tcpClient.Connected))
                                {
                                    continue;
                                }
                            }

                            //Skip on list


                            if (m_folderList != null)
                            {
                                // SkippedUids holds UIDs that used up their download retries
                                // further below, so they are not fetched again. If the folder ID
                                // is missing from m_folderList, the indexer throws and the outer
                                // catch skips this UID.
                                if (m_folderList[folderId.m_strFolderID].SkippedUids != null)
                                {
                                    if (m_folderList[folderId.m_strFolderID].SkippedUids.Contains(p_UID))
                                    {
                                        continue;
                                    }
                                }

                            }

                            try
                            {
                                string temp_Path = null;
                                string checkDictionaryKey = null;
                                string mail_Uid = null;
                                bool unreadFlag = false;
                                bool Successfuldone = false;
                                bool bMailFound = false;
                                Mail aMail = null;

                                temp_Path = null;
                                // The file name joins reader ID, folder ID and UID. Any old file
                                // is deleted first because the FETCH response is appended to this
                                // file. A second delete is tried once, and its failure is ignored.
                                temp_Path = Path.Combine(m_DestinationPath, folderId.m_objMailboxId.m_strReaderID + folderId.m_strFolderID + p_UID) + ".eml";
                                try
                                {
                                    if (File.Exists(temp_Path))
                                        File.Delete(temp_Path);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        if (File.Exists(temp_Path))
                                            File.Delete(temp_Path);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // unreadFlag is false when the batch marked the UID as Unread and
                                // true otherwise, so it selects the key suffix below and whether
                                // \Seen is removed later.
                                if (mailIDDictionary[p_UID].Equals(Flags.Unread.ToString()))
                                    unreadFlag = false;
                                else unreadFlag = true;

                                if (unreadFlag)
                                {
                                    // The suffix encodes the flag into the lookup key. For
                                    // example, UID 42 with a stored Read flag gives "42-1", and
                                    // with Unread gives "42-0".
                                    checkDictionaryKey = p_UID + "-1";
                                }
                                else
                                {
                                    checkDictionaryKey = p_UID + "-0";
                                }

                                //Try to find if this mail is present in Dictionary

                                mailidObj = new MailID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, folderId.m_strFolderID, checkDictionaryKey);
                                // This unique ID is the key used both in the folder's MailList and
                                // in m_InvalidMailList.
                                mail_Uid = mailidObj.GetUniqueID();
                                string checkfolderId = mailidObj.m_objFolderID.m_strFolderID;

                                // A mail already in the folder's MailList was delivered before, so
                                // it is not downloaded again.
                                if (m_folderList != null && m_folderList.ContainsKey(checkfolderId))
                                {
                                    if (m_folderList[checkfolderId].MailList != null)
                                        if (m_folderList[checkfolderId].MailList.ContainsKey(mail_Uid))
                                        {
                                            continue;
                                        }
                                }
                                if (!m_downLoadParams.DownloadOnlyHeaders)
                                {
                                    f_RespParams = null;
                                    f_RespParams = new ReceiveResponseParams();
	                                // The date filter runs only when both bounds are set. A false
	                                // result skips the UID without downloading.
	                                if ((!string.IsNullOrEmpty(m_downLoadParams.FromFilterDate)) && (!string.IsNullOrEmpty(m_downLoadParams.ToFilterDate)))
	                                {
	                                    Boolean chkstatus = ApplyDateFilterBeforeDownloading(p_SslStream, p_UID);
	                                    if(!chkstatus){
	                                        continue;
	                                    }
	                                }
                                    // An IMAP UID FETCH with tag "$" for the full message. BODY[]
                                    // without PEEK causes the server to set \Seen, which is why
                                    // the flag is reset further below.
                                    f_RespParams.command = "$ UID FETCH " + p_UID + " body[]\r\n";
                                    f_RespParams.ssl = p_SslStream;
                                    f_RespParams.bAppendDataTofile = true;
                                    f_RespParams.fileName = temp_Path;
                                    f_RespParams.f_uid = p_UID;
                                    // receiveResponseForMailMessage streams the body to fileName
                                    // because bAppendDataTofile is true.
                                    receiveResponseForMailMessage(ref p_tcpClient, f_RespParams);

                                    //If connection closed while downloading then try to resume 
                                    int retryTryCount =0;
                                    ReceiveResponseParams f_RespParams_temp = null;
                                    // After a forced close, the code reconnects and resumes the
                                    // download. If retryDownloading returns null, RetryDownloading
                                    // is set so the loop below keeps trying.
                                    if (f_RespParams.isForceFullyCloseConnection)
                                    {
                                        retryTCPConnectionEmail(ref p_tcpClient, ref p_SslStream);
                                        f_RespParams_temp = retryDownloading(p_UID,p_FolderName,temp_Path, ref p_tcpClient, ref p_SslStream);
                                        if (f_RespParams_temp != null)
                                        {
                                            f_RespParams = f_RespParams_temp;
                                        }
                                        else
                                            f_RespParams.RetryDownloading = true;
                                    }
                                    // Retries while the socket is down and a retry is requested.
                                    // After RETRY_DOWNLOADING_COUNT attempts the loop stops; if
                                    // the fetch still failed, the UID goes into SkippedUids under
                                    // a lock so later passes skip it. For example, with a count of
                                    // 3, the fourth pass breaks out.
                                    while (!p_tcpClient.Connected && f_RespParams.RetryDownloading)
                                    {
                                        if (!InternetConnectionCheck())
                                        {
                                            m_objLogFile.LogInformation(CLASS_NAME + " iterateMailIDList : :: NetworkNotAvaliable");
                                            LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                                            return;
                                        }
                                        if (++retryTryCount > RETRY_DOWNLOADING_COUNT)
                                        {
                                            if (!f_RespParams.result)// if false
                                                if (m_folderList != null && m_folderList[folderId.m_strFolderID].SkippedUids != null)
                                                {
                                                    lock (m_folderList)
                                                        m_folderList[folderId.m_strFolderID].SkippedUids.Add(p_UID);

                                                }
                                            break;
                                        }
                                        f_RespParams_temp = retryDownloading(p_UID, p_FolderName, temp_Path, ref p_tcpClient, ref p_SslStream);
                                        if (f_RespParams_temp != null)
                                        {
                                            f_RespParams = f_RespParams_temp;
                                        }
                                        else
                                            f_RespParams.RetryDownloading = true;
                                    }

                                    
                                }
                                else
                                {
                                    // Headers-only mode fetches FLAGS and the header section into
                                    // the same file. A failed fetch is logged and the UID is
                                    // skipped, so it is not parsed.
                                    f_RespParams = null;
                                    f_RespParams = new ReceiveResponseParams();
                                    f_RespParams.command = "$ UID FETCH " + p_UID + " (FLAGS body[header])\r\n";
                                    f_RespParams.ssl = p_SslStream;
                                    f_RespParams.bAppendDataTofile = true;
                                    f_RespParams.fileName = temp_Path;

                                   
                                    // Here a lost network ends the whole worker and records
                                    // NetWorkBusy rather than NetworkDisconnect.
                                    if (!InternetConnectionCheck())
                                    {
                                        LastErrorCode = ErrorCode_Messages.NetWorkBusy;
                                        return;
                                    }
                                    receiveResponseForEmail(ref p_tcpClient, f_RespParams);                                    
                                    
                                    if (!f_RespParams.result)
                                    {
                                        m_objLogFile.LogInformation(CLASS_NAME + " DownloadFolderMails Downloading for mail id failed.:" + p_UID);
                                        continue;
                                    }
                                }
                                // A new manipulator is created for each mail. Removing the handler
                                // before adding it keeps only one subscription.
                                objMailManipulator = new MailManipulator();
                                objMailManipulator.eGetAttachment -= new AttachmentFound1(m_objMailManipulator_eGetAttachment);
                                objMailManipulator.eGetAttachment += new AttachmentFound1(m_objMailManipulator_eGetAttachment);
                                objMailManipulator.m_objMail = new Mail();

                                // The mail was unread before the fetch. STORE -FLAGS (\Seen)
                                // clears the \Seen flag that the fetch set on the server. The
                                // fetch parameters are saved and restored so the later checks test
                                // the fetch result, not the STORE result.
                                if (!unreadFlag)
                                {
                                    objMailManipulator.m_objMail.UnRead = true;
                                    ReceiveResponseParams f_FetchParams = f_RespParams;
                                    f_RespParams = null;
                                    f_RespParams = new ReceiveResponseParams();
                                    f_RespParams.command = "$ UID STORE " + p_UID + " -FLAGS (\\Seen)\r\n";
                                    f_RespParams.ssl = p_SslStream;
                                    f_RespParams.bAppendDataTofile = false;
                                    f_RespParams.fileName = temp_Path;
                                    if (!InternetConnectionCheck())
                                    {
                                        m_objLogFile.LogInformation(CLASS_NAME + " iterateMailIDList : :: NetworkNotAvaliable");
                                        LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                                        return;
                                    }
                                    receiveResponseForEmail(ref p_tcpClient, f_RespParams);                                    
                                    f_RespParams = f_FetchParams;
                                }
                                else
                                    objMailManipulator.m_objMail.UnRead = false;
                                  // A missing .eml file marks the mail as improper, so it is not
                                  // delivered and goes to the invalid list if parsing produced a
                                  // Mail.
                                  if (!File.Exists(temp_Path))
                                  {
                                      f_RespParams.isMailProper = false;                                   
                                  }
                                // ProcessMail returns null and reports bMailFound false when
                                // stopped, offline or on a parse error.
                                aMail = ProcessMail(temp_Path, folderPath, mailidObj, true, null, m_downLoadParams.DownloadOnlyHeaders, objMailManipulator, out bMailFound);
                                // Delivery needs a subscriber, a parsed mail, a proper file and a
                                // successful fetch. Otherwise bMailFound is forced to false, so a
                                // parsed but undelivered mail is treated as improper below.
                                if (eGetMail != null && bMailFound && aMail != null && f_RespParams.isMailProper && f_RespParams.result)
                                {
                                    MailEntry mailEntry = new MailEntry();
                                    mailEntry.Mail_Uid = p_UID;
                                    //Stop signal
                                    if (m_bStopProcess)
                                    {
                                        LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                                    }
                                    if (m_IsDemo)
                                        if (m_DemoMailCount >= 100)
                                        {
                                            LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                                            break;
                                        }
                                    if (eGetMail != null)
                                    {
                                        // The counter is raised before delivery and checked again.
                                        // In demo mode, a mail that would be number 101 or later
                                        // is not passed to eGetMail.
                                        m_DemoMailCount++;
                                        if (m_IsDemo)
                                            if (m_DemoMailCount > 100)
                                            {
                                                LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                                                break;
                                            }
                                        eGetMail(aMail);
                                    }

                                    // The delivered mail is recorded under a lock, creating the
                                    // MailList if it is absent. LastDownloadedUID moves to this
                                    // UID.
                                    lock (m_folderList)
                                    if (m_folderList.ContainsKey(mailidObj.m_objFolderID.m_strFolderID))
                                    {
                                        if (m_folderList[mailidObj.m_objFolderID.m_strFolderID].MailList == null)
                                            m_folderList[mailidObj.m_objFolderID.m_strFolderID].MailList = new Dictionary<string, MailEntry>();
                                        if (!m_folderList[mailidObj.m_objFolderID.m_strFolderID].MailList.ContainsKey(mailidObj.GetUniqueID()))
                                        {
                                            m_folderList[mailidObj.m_objFolderID.m_strFolderID].MailList.Add(mailidObj.GetUniqueID(), mailEntry);
                                        }
                                        m_folderList[mailidObj.m_objFolderID.m_strFolderID].LastDownloadedUID = p_UID;
                                    }
                                    // A successful download removes any entry for this mail from
                                    // the retry list. This is how downloadInvalidMails' retries
                                    // clear their own entries.
                                    string chkKey = mailidObj.GetUniqueID();
                                    lock (m_InvalidMailList)
                                    {
                                        if (m_InvalidMailList != null && m_InvalidMailList.ContainsKey(chkKey))
                                        {
                                            m_InvalidMailList.Remove(chkKey);
                                        }
                                    }
                                    chkKey = null;
                                    m_iLimitReach_MailCount = 0;

                                }
                                else
                                    bMailFound = false;

                                // A mail that parsed but could not be delivered is queued in
                                // m_InvalidMailList for a later downloadInvalidMails pass. An
                                // existing entry is kept unchanged. When aMail is null nothing is
                                // queued.
                                if ((!f_RespParams.isMailProper || !bMailFound)
                                    && (aMail!=null))
                                {
                                    ImproperMailInfo mailInfo = new ImproperMailInfo();
                                    string key =null;
                                    try
                                    {
                                        mailInfo.EMLPath = aMail.m_strEMLFilePath;
                                        mailInfo.Subject = aMail.Subject;
                                        mailInfo.UID = p_UID;
                                        mailInfo.FolderName = p_FolderName;
                                        mailInfo.FolderId = folderId;
                                        mailInfo.FolderPath = aMail.m_strFolderPath;
                                        mailInfo.Unread = aMail.UnRead;


                                        key = mailidObj.GetUniqueID();
                                        lock (m_InvalidMailList)
                                        {
                                            if (!m_InvalidMailList.ContainsKey(key))
                                            {

                                                m_InvalidMailList.Add(key, mailInfo);
                                            }

                                        }
                                        mailInfo = null;

                                        key = null;
                                    }
                                    catch (Exception e)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " [iterateMailIDList: While adding improper mail to list] ", e);
                                    }

                                }
                                aMail = null;
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError(CLASS_NAME, " [iterateMailIDList] ", ex);
                                // Any exception while handling this UID sends it to
                                // AddUidInvalidList, with the same .eml path built above.
                                AddUidInvalidList(p_FolderName, folderId, Path.Combine(m_DestinationPath, folderId.m_objMailboxId.m_strReaderID + folderId.m_strFolderID + p_UID) + ".eml", mailidObj, p_UID);
                            }
                            mailidObj = null;
                        }
                        catch (Exception e)
                        {
                            m_objLogFile.LogError(CLASS_NAME, " iterateMailIDList::forach loop :: ", e);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " iterateMailIDList:::: ", ex);
            }
            finally
            {
                // Always logs out and releases this worker's SSL stream and socket, even after an
                // early return. Errors during cleanup are only logged.
                try
                {
                    logout(p_SslStream,1);

                    if (p_SslStream != null)
                    {
                        p_SslStream.Close();
                        p_SslStream.Dispose();
                        p_SslStream = null;
                    }
                    CloseTCPForEmail(ref p_tcpClient);

                    f_RespParams = null;
                    mailIDDictionary = null;
                    objMailManipulator = null;
                    p_ThreadObj = null;
                    mailidObj = null;


                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, " iterateMailIDList::finally:: ", ex);
                }
            }
        }




        /// <summary>
        /// Sends "$ SELECT" with the folder name, unquoted, and sets a 120000 ms read timeout.
        /// Success is reported through f_RespParams.result, and the caller receives the new params
        /// object through ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SelectFolder(string p_FolderName, ref SslStream sslStream, ref TcpClient p_TCP_Client,ref ReceiveResponseParams f_RespParams)
        {
            try
            {
                f_RespParams = new ReceiveResponseParams();
                f_RespParams.command = "$ SELECT " + p_FolderName + "\r\n";
                f_RespParams.ssl = sslStream;
                f_RespParams.bAppendDataTofile = false;
                f_RespParams.ssl.ReadTimeout = 120000;

                receiveResponseForEmail(ref p_TCP_Client, f_RespParams);

            }
            catch (Exception err)
            {
                m_objLogFile.LogError(CLASS_NAME, "SelectFolder()", err);
                m_objLogFile.LogError(CLASS_NAME, "SelectFolder() :: StackTrace :: ", err.StackTrace);
            }
        }


        /// <summary>
        /// Releases the socket. A client that is not connected only has its socket closed, and the
        /// reference stays set. A connected client is disconnected without reuse, closed and set to
        /// null. On an exception the reference is set to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseTCPForEmail(ref TcpClient p_tcpClient)
        {
            string strMethodName = "[ CloseTCPForEmail ] ";

            try
            {
                if (p_tcpClient != null
                       && p_tcpClient.Connected == false)
                {
                    p_tcpClient.Client.Close();
                }

                if (p_tcpClient != null
                    && p_tcpClient.Connected == true)
                {
                    p_tcpClient.Client.Disconnect(false);
                    p_tcpClient.Client.Close();
                    p_tcpClient.Close();
                    p_tcpClient = null;
                }

            }
            catch (Exception err)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, err);

                p_tcpClient = null;
            }
        }


        /// <summary>
        /// Turns a downloaded .eml file into a Mail object. It returns null with IsSuccess false
        /// when a stop is requested, when a network error code is set, or when the connection is
        /// lost.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Mail ProcessMail(string emlFileName, string folderName,
              MailID mailid, bool raiseEvent, AttachFilterOptions filterOption, bool DownloadOnlyHeaders, MailManipulator mailProcessing, out bool IsSuccess)
        {
            Mail mailObj = null;
            IsSuccess = false;
            try
            {
                if (m_bStopProcess)
                {
                    IsSuccess = false;
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                    return null;
                }

                if (LastErrorCode == ErrorCode_Messages.NetworkDisconnect ||
                    LastErrorCode == ErrorCode_Messages.NetWorkBusy)
                    return null;

                if (!m_bInternetConnection)
                    return null;
                
                // The ID, file path and IPM_EMAIL class are set before header mapping, so
                // MailHeaderPropertiesMapping fills the same Mail object.
                mailProcessing.m_objMail.m_objMailID = mailid;
                mailProcessing.m_objMail.m_strEMLFilePath = emlFileName;                
                mailProcessing.m_objMail.m_objIPMClassType = IPMClassType.IPM_EMAIL;
                mailProcessing.MailHeaderPropertiesMapping(emlFileName, folderName, m_DestinationPath,filterOption);
                // The Mail is detached from the manipulator so the manipulator no longer holds it.
                // If mapping throws, mailObj is still null, and null is returned with IsSuccess
                // false.
                mailObj = mailProcessing.m_objMail;
                mailProcessing.m_objMail = null;

                mailObj.m_strFolderPath = folderName;

                IsSuccess = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " [ProcessMail] ", ex);
            }

            mailProcessing = null;
            return mailObj;
        }


        /// <summary>
        /// Thread-pool entry point for one batch. Its finally block always decrements
        /// m_intThreadCounter and sets the event, even on an early return or an exception. This
        /// balances the increment the dispatcher made before queueing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void startIteration(object state)
        {
            try
            {
                // Batches that start after a stop, a network loss or the demo cap return at once
                // without opening a connection.
                if (m_bStopProcess)
                {
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                    return;
                }


                if (!InternetConnectionCheck())
                {
                    LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                    return;
                }

                if (m_IsDemo)
                    if (m_DemoMailCount >= 100)
                    {
                        LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                        return;
                    }

                iterateMailIDList(state);

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "startIteration() :", ex);
            }
            finally
            {
                if (m_bStopProcess)
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                Interlocked.Decrement(ref m_intThreadCounter);
                m_ManualResetEvent.Set();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fetchEmail(object p_objThreadData)
        {
            try
            {
            }
            catch (Exception err)
            {
                m_objLogFile.LogError(CLASS_NAME, "fetchEmail() :", err);
            }
            finally
            {
                Interlocked.Decrement(ref m_intThreadCounter);
                m_ManualResetEvent.Set();
            }
        }


        /// <summary>
        /// Does the TLS handshake on the stream, retrying once, then reads the server greeting and
        /// sends LOGIN. The returned value is the handshake result; a failed LOGIN is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AuthenticateAndLoginforEmail(ref TcpClient p_tcpClient, ref SslStream p_SslStream)
        {

            string strMethodName = "AuthenticateAndLoginforEmail";
            int retyCount = 0;
            bool bAuthenticated = false;
            string p_RespnseFromMail = null;
            bool bLoginResult = false;
            ReceiveResponseParams f_RespParams = null;
            try
            {
                if (!InternetConnectionCheck())
                {
                    LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                    return bLoginResult;
                }

                bAuthenticated = AuthenticateASClient(ref p_SslStream, 1);
                if (!bAuthenticated)
                {
                    retyCount = retyCount + 1;
                    if (AuthenticateASClient(ref p_SslStream, 1))
                    {
                        bAuthenticated = true;
                        retyCount = RETRY_DOWNLOADING_COUNT;
                    }

                }
                if (bAuthenticated)
                {
                    f_RespParams = new ReceiveResponseParams();
                    f_RespParams.command = "";
                    f_RespParams.ssl = p_SslStream;
                    f_RespParams.bAppendDataTofile = false;
                    // An empty command makes receiveResponseForEmail write nothing and only read,
                    // which here consumes the server's greeting.
                    receiveResponseForEmail(ref p_tcpClient, f_RespParams);

                    f_RespParams = null;
                    f_RespParams = new ReceiveResponseParams();
                    // Backslashes are escaped first, then quotes, forming an IMAP quoted string.
                    // For example, the password a"b\c is sent as "a\"b\\c".
                    string quotedPassword = (m_sPassword ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
                    f_RespParams.command = "$ LOGIN " + m_sUserName + " \"" + quotedPassword + "\"\r\n";
                    f_RespParams.ssl = p_SslStream;
                    f_RespParams.bAppendDataTofile = false;

                    p_RespnseFromMail = receiveResponseForEmail(ref p_tcpClient, f_RespParams);
                    bLoginResult = chkForSuccessfulResponse(p_RespnseFromMail);
                    if (!bLoginResult)
                    {
                        m_objLogFile.LogError(CLASS_NAME, strMethodName, "XXXXXXXXXXXXXXXXXXXXXX  Login Failed XXXXXXXXXXXXXXXXXXXXXX");
                    }
                    else
                    {
                    }
                }
                else
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName, "XXXXXXXXXXXXXXXXXXXXXX  AuthenticateASClient failed XXXXXXXXXXXXXXXXXXXXXX");
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "AuthenticateAndLoginforEmail", ex);
                m_objLogFile.LogError(CLASS_NAME, "StackTrace :: ", ex.StackTrace);
            }

            return bAuthenticated;
        }



        /// <summary>
        /// Closes any existing client, then connects synchronously to m_hostName on PortNumber. A
        /// network loss or a failed connect returns without a new client, and the failure is
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTCPForEmails(ref TcpClient p_tcpClient)
        {
            string strMethodName = "[ CreateTCPForEmils ] ";
            try
            {
                if (!InternetConnectionCheck())
                {
                    LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                    return;
                }
                CloseTCPForEmail(ref p_tcpClient);
                p_tcpClient = new TcpClient(m_hostName, PortNumber);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
                InternetConnectionCheck();
            }
        }


        /// <summary>
        /// Sends the command, if there is one, as UTF-8 and reads the reply through
        /// GetDownloadedStringEmail, which sets DownloadingString and result on the params. The
        /// return value is DownloadingString, including after an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string receiveResponseForEmail(ref TcpClient p_tcpClient, ReceiveResponseParams p_responseParams)
        {
            string strMethodName = "[ receiveResponseForEmail ]";

            byte[] buf;

            try
            {
                // An empty command means read only. In that case chkforOK_MSG is false, so the
                // reply is not checked for an OK status.
                if (p_responseParams.command != "")
                {                   
                    if (!InternetConnectionCheck())
                    {
                        LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                        return null;
                    }
                    // When the socket is down or the stream cannot be written, the command is not
                    // sent, result is false and null is returned.
                    if(p_tcpClient.Connected && (p_responseParams.ssl.CanWrite))
                    {
                        buf = System.Text.Encoding.UTF8.GetBytes(p_responseParams.command);

                        if (p_responseParams.ssl.CanWrite)
                        {
                            p_responseParams.ssl.Write(buf, 0, buf.Length);                            
                        }
                    }
                    else
                    {
                        InternetConnectionCheck();
                        p_responseParams.result = false;
                        return null;
                    }
                }
                p_responseParams.ssl.Flush();
                if (p_responseParams.command != "")
                    p_responseParams.chkforOK_MSG = true;
                else
                    p_responseParams.chkforOK_MSG = false;
                Boolean p_response = false;
                // Once the demo cap is reached, the reply is not read and the current
                // DownloadingString is returned.
                if (m_IsDemo)
                    if (m_DemoMailCount >= 100)
                    {
                        LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                        return p_responseParams.DownloadingString ;
                    }
                GetDownloadedStringEmail(ref p_tcpClient, p_responseParams, out p_response);
            }
            catch (Exception ex)
            {
                p_responseParams.result = false;
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
            }

            buf = null;

            return p_responseParams.DownloadingString;
        }

        /// <summary>
        /// Works the same way as receiveResponseForEmail but reads through
        /// GetDownloadedStringEmailMessage. iterateMailIDList uses it for the full BODY[] fetch,
        /// whose data is appended to fileName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string receiveResponseForMailMessage(ref TcpClient p_tcpClient, ReceiveResponseParams p_responseParams)
        {
            string strMethodName = "[ receiveResponseForMailMessage ]";

            byte[] buf;

            try
            {
                if (p_responseParams.command != "")
                {
                    if (!InternetConnectionCheck())
                    {
                        LastErrorCode = ErrorCode_Messages.NetworkDisconnect;
                        return null;
                    }
                    if (p_tcpClient.Connected && (p_responseParams.ssl.CanWrite))
                    {
                        buf = System.Text.Encoding.UTF8.GetBytes(p_responseParams.command);

                        if (p_responseParams.ssl.CanWrite)
                        {
                            p_responseParams.ssl.Write(buf, 0, buf.Length);
                        }
                    }
                    else
                    {
                        InternetConnectionCheck();
                        p_responseParams.result = false;
                        return null;
                    }
                }
                p_responseParams.ssl.Flush();
                if (p_responseParams.command != "")
                    p_responseParams.chkforOK_MSG = true;
                else
                    p_responseParams.chkforOK_MSG = false;
                Boolean p_response = false;
                if (m_IsDemo)
                    if (m_DemoMailCount >= 100)
                    {
                        LastErrorCode = ErrorCode_Messages.DemoLimitReached;
                        return p_responseParams.DownloadingString;
                    }
                GetDownloadedStringEmailMessage(ref p_tcpClient, p_responseParams, out p_response);
            }
            catch (Exception ex)
            {
                p_responseParams.result = false;
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
            }

            buf = null;

            return p_responseParams.DownloadingString;
        }



        /// <summary>
        /// Reads the literal size from a FETCH reply: the text between "BODY[] {" and the first
        /// "}". For example, "* 3 FETCH (UID 9 BODY[] {1234}" gives 1234.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSizeFromResponse(string res, string f_uid)
        {
            int apndingBytes = 0;
            try
            {
                int index1 = res.IndexOf("BODY[] {") + "BODY[] {".Length;
                int index2 = res.IndexOf("}");
                string size = res.Substring(index1, (index2 - index1));
                size = size.Trim();
                // A size of zero is returned as is. A nonzero size is passed to
                // AppendAdditionalBytesOfResponseByHost for adjustment. If parsing throws, the
                // error is logged and 0 is returned.
                apndingBytes = Convert.ToInt32(size);
                if (apndingBytes != 0)
                    apndingBytes = AppendAdditionalBytesOfResponseByHost(apndingBytes, f_uid);
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, " GetSizeFromResponse", e);
            }
            return apndingBytes;
        }


    }
}
