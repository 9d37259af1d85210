/*
 * Downloads mail from an IMAP account over a TLS stream built on a TcpClient, and can then remove
 * the downloaded messages from the server. StartDownloadingMails connects and logs in, gathers
 * folder names, builds folder entries in m_folderList, and in a combo scan calls
 * DownloadFolderMails for each folder. DownloadFolderMails splits a folder's UIDs into batches for
 * thread-pool workers and throttles them through m_intThreadCounter and m_ManualResetEvent. The
 * methods share the connection (m_tcpClient), the stop flag m_bStopProcess, m_bInternetConnection
 * and LastErrorCode, which they read to end loops early. Deletion reads the MailList entries that
 * downloading left in m_folderList, so it must run after a download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using System.Threading;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using C2O = Chilkat;
using Logger;
using Reader2 = TORTEZA.Reader.Reader2;



namespace TORTEZA.WebMailReader
{
    #region CloudMailReader
    public partial class CloudMailReader : TORTEZA.Reader.Reader2.ICloudReader.ICloudReaderExtended
    {
        #region Method

        /// <summary>
        /// Runs one whole download session and always tears the connection down in finally, even
        /// after an early return. It stores the parameters, opens and wraps the TCP connection, and
        /// logs in. It then fires the mailbox event, lists and filters folders and builds their
        /// entries. For a combo scan it downloads each folder in turn, reports progress, and
        /// optionally deletes what was downloaded. The return value is false on the early exits.
        /// Otherwise it is true unless a reconnect check in the login-failed branch or in finally
        /// returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StartDownloadingMails(DownloadParams p_oDownloadParams)
        {
            // Prefix that the log lines of this method share.
            string l_sMethodName = "[ StartDownloadingMails ] ";
            SslStream sslStream = null;
            List<string> lstFolder = null;
            // Progress added per finished folder, computed once the folder count is known.
            int l_iPercentCount = 0;            
            int l_iPercent = 0;
            // Starts true and is changed only by the checkForConnection call in finally.
            bool returnresult = true;
            // Cleared when the login-failed branch has already called checkForConnection, so
            // finally does not evaluate the final state a second time.
            bool l_bIsResult = true;
            // Set when the connection dropped or an exception escaped. It blocks server-side
            // deletion and makes finally try to reconnect and resume instead of reporting
            // completion.
            bool onlyConectionIssue = false;
            try
            {
                
                m_objLogFile.LogInformation(CLASS_NAME + l_sMethodName + "In StartDownloadingMails method.");
                // Kept in a field because the folder loops below and every ThreadData batch queued
                // by DownloadFolderMails read it.
                m_downLoadParams = p_oDownloadParams;
                if (m_bStopProcess)
                {
                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                    return false;
                }
                // CreateTcpClient is expected to assign m_tcpClient; a null afterwards is reported
                // as a cloud download error.
                CreateTcpClient(1);
                if (m_tcpClient == null)
                {
                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingDataFromCloudError;
                    return false;
                }
                // The 60-second receive timeout is used when isUse_Max_Value is set, otherwise the
                // RECEIVE_tIMEOUT value.
                if (isUse_Max_Value)
                    m_tcpClient.ReceiveTimeout = 60000;
                else
                    m_tcpClient.ReceiveTimeout = RECEIVE_tIMEOUT;

                // Sets the process-wide protocol setting on ServicePointManager before the TLS
                // stream is created.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Passing false means closing this SslStream also closes the underlying network
                // stream; reads time out after two minutes.
                sslStream = new SslStream(m_tcpClient.GetStream(), false);
                sslStream.ReadTimeout = 120000;

                // Takes the stream by ref so the login step can replace it; every later use sees
                // the updated stream.
                if (AuthenticateAndLogin(ref sslStream))
                {
                    if (m_bStopProcess)
                    {
                        LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                        return false;
                    }
                    if (m_objMailbox != null && eGetMailbox != null)
                        eGetMailbox(m_objMailbox);
                    lstFolder = new List<string>();
                    // The folder names come from the Chilkat IMAP object, not from the SslStream
                    // used for downloading.
                    GetAllFolders(imapChilkatCommon.imap, ref lstFolder);

                    foreach (string persentObjfolder in lstFolder)
                    {
                        if (m_bStopProcess)
                        {
                            LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                            break;
                        }
                        // With the include filter on, the folder name is upper-cased before the
                        // lookup, so IncludeFoldrList must hold upper-case names; "Inbox" is
                        // matched as "INBOX".
                        if (m_downLoadParams.IsIncludeFolders)
                        {
                            string includeFolderName = persentObjfolder;
                            if (!string.IsNullOrEmpty(includeFolderName) && !m_downLoadParams.IncludeFoldrList.Contains(includeFolderName.ToUpper()))
                            {
                                continue;
                            }
                        }
                        // Empty names pass the include check above but are dropped here.
                        if (string.IsNullOrEmpty(persentObjfolder))
                            continue;
                        // The entries built here populate m_folderList, which the download loop
                        // and DeleteDownloadedMails iterate.
                        generateFolderObject(persentObjfolder, ref sslStream);
                    }
                    
                    // No folders to download counts as success; finally still runs and turns
                    // NoError into DownloadingCompleted.
                    if (m_folderList == null || m_folderList.Keys.Count == 0)
                        return true;

                    // Integer division; m_folderList is known to be non-empty here. If
                    // MAX_PERCENTAGE were 100 with 3 folders, each step would be 33 and progress
                    // would stop at 99 until finally reports the full value.
                    l_iPercentCount = ((MAX_PERCENTAGE) / m_folderList.Count);

                    // Only a combo scan downloads folder contents and deletes server mail; other
                    // scan types end after building folder entries.
                    if (m_downLoadParams.m_objScanType.Equals(ScanType.ComboScan))
                    {

                        foreach (FolderContainEntry folderEntry in m_folderList.Values)
                        {
                            #region Retry logic  LastErrorCode = DownloadingStopExplicitly
                            // Each folder has its own try, so an exception in one folder is logged
                            // and the loop goes on to the next.
                            try
                            {

                                if (m_bStopProcess)
                                {
                                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                                    break;
                                }
                                // These codes are set by checkForConnection and
                                // DownloadFolderMails when the network is lost, and they end the
                                // whole folder loop.
                                if (LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound ||
                                    LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected)
                                {
                                    break;
                                }
                                if (m_bInternetConnection == false)
                                {
                                    break;
                                }

                                // The connection is re-established if needed before each folder,
                                // and the stream may be replaced through ref.
                                RETRY_Connection(ref sslStream);
                                // A connection that is still down after the retry ends the loop
                                // and marks a connection issue. This stops deletion below and
                                // makes finally attempt a resume.
                                if (!m_tcpClient.Connected)
                                {
                                    m_objLogFile.LogInformation(CLASS_NAME + " " + l_sMethodName + " Connection disconnected while Start downloading" + folderEntry.DownloadFolderName);
                                    onlyConectionIssue = true;
                                    break;
                                }

                                // Demo mode stops at 100 downloaded mails; m_DemoMailCount is
                                // advanced by the download path, not here.
                                if (m_IsDemo)
                                    if (m_DemoMailCount >= 100)
                                        break;

                                // Called with resume off and an empty last UID, so each folder is
                                // downloaded from its full UID list.
                                DownloadFolderMails(folderEntry.DownloadFolderName, sslStream, folderEntry.foder.m_objFolderID, false, "", folderEntry.foder.m_folderPath);
                                
                                // Progress accumulates per folder; m_LastPercentage keeps the last
                                // value sent to listeners.
                                l_iPercent = l_iPercent + l_iPercentCount;
                                m_LastPercentage = l_iPercent;
                                if (eGetPercentage != null)
                                    eGetPercentage(l_iPercent);

                            }
                            catch (Exception ee)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_sMethodName, ee.Message);
                            }
                            #endregion
                        }                   
                        // Deletion reuses the same stream and runs only when requested and no
                        // connection problem was seen during the loop.
                        if (m_downLoadParams.IsDeleteTheServerMails && onlyConectionIssue==false)
                        {
                            DeleteDownloadedMails(sslStream);
                        }
                    }
                }
                else
                {
                    // Login failed. Unless the error is already a cloud download error,
                    // checkForConnection with resume enabled decides the result. l_bIsResult is
                    // cleared first so finally does not repeat that check.
                    if (LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.DownloadingDataFromCloudError)
                    {
                        l_bIsResult = false;
                        return checkForConnection(ref m_tcpClient, ref sslStream, true);
                    }
                    else
                    {
                        // While paused, setting and then resetting m_StopingEvent signals whatever
                        // waits on the pause and rearms the event for the next wait.
                        if (m_bPauseProcess)
                        {
                            m_StopingEvent.Set();
                            this.m_StopingEvent.Reset();
                        }
                        return false;
                    }
                }
            }
            catch (Exception except)
            {
                // Any escaping exception is treated as a connection problem, so finally tries to
                // reconnect and resume rather than report completion.
                m_objLogFile.LogError(CLASS_NAME, l_sMethodName, except);
                onlyConectionIssue = true;
            }

            finally
            {
                // A client that is not both connected and readable, or whose stream cannot write,
                // is treated as disconnected.
                if (m_tcpClient!=null && (!(m_tcpClient.Connected && sslStream.CanRead) || !sslStream.CanWrite))
                {
                    if (m_tcpClient == null)
                        m_objLogFile.LogInformation("tcpClient is null");
                    else if (m_tcpClient.Connected)
                        m_objLogFile.LogInformation("tcpClient.Connected is" + m_tcpClient.Connected);
                    m_objLogFile.LogInformation("Disconnected set to true");
                    onlyConectionIssue = true;
                }

                // The final state is decided only when LastErrorCode is not already a terminal
                // code and the login-failed branch did not handle it. A connection issue goes to
                // checkForConnection, which may resume. Otherwise NoError becomes
                // DownloadingCompleted with a full progress report, or, if stopping, the code
                // becomes DownloadingStopExplicitly.
                if ((LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.DownloadingDataFromCloudError &&
                        LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.DownloadingCompleted &&
                        LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected
                    ) && l_bIsResult)
                {
                    if (onlyConectionIssue)
                    {
                        returnresult = checkForConnection(ref m_tcpClient, ref sslStream, true);
                    }
                    else if (!m_bStopProcess)
                    {
                        if (LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.NoError)
                        {
                            m_objLogFile.LogInformation(l_sMethodName + " :::: Error Set as : :: DownloadCompleted");
                            LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingCompleted;

                            if (eGetPercentage != null)
                                eGetPercentage(MAX_PERCENTAGE);
                        }
                    }
                    else
                    {
                        m_objLogFile.LogInformation(l_sMethodName + " ::::Error Set as : :: DownloadingStopExplicitly");
                        LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                    }
                }
                // Logout and teardown come after the state decision above, so any resume started
                // by checkForConnection runs before this session's stream and socket are closed.
                if (m_tcpClient != null)
                {
                    logout(sslStream, 1);
                    if (sslStream != null)
                    {
                        sslStream.Close();
                        sslStream.Dispose();
                        sslStream = null;
                    }
                    closeTCPConnection();
                }
                // Releases a pause waiter again, since the early return in the login-failed branch
                // also passes through here.
                if (m_bPauseProcess)
                {
                    m_StopingEvent.Set();
                    this.m_StopingEvent.Reset();
                }

                // Any path that still leaves NoError, such as a non-combo scan, ends as
                // DownloadingCompleted.
                if (LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.NoError)
                {
                    m_objLogFile.LogError(CLASS_NAME, l_sMethodName, " :::: Error Set as : :: DownloadCompleted");
                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingCompleted;
                }
            }
            m_objLogFile.LogInformation(CLASS_NAME + " " + l_sMethodName + " Out StartDownloadingMails method.");
            return returnresult;
        }


        #region closeTCPConnection
        /* *******************************************************************
                 Function Name  :    closeTCPConnection()
                 Input(s)       :    -
                 Output         :    -
                 Description    :    Closes the TCP connection.
          ********************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void closeTCPConnection()
        {
            // Whatever branch runs, including the catch, m_tcpClient is null when this returns.
            try
            {
                // When the client reports disconnected but the socket still reports connected,
                // only the socket is closed here; the client object is closed at the end.
                if (m_tcpClient != null && !m_tcpClient.Connected)
                {
                    if (m_tcpClient.Client.Connected)
                        m_tcpClient.Client.Close();
                }
                if (m_tcpClient != null && m_tcpClient.Connected)
                {
                    if (m_tcpClient.Client.Connected)
                    {
                        // Disconnect(false) shuts the socket down without keeping it for reuse
                        // before closing it.
                        m_tcpClient.Client.Disconnect(false);
                        m_tcpClient.Client.Close();
                    }
                    m_tcpClient.Close();//Close Socket Connection
                    m_tcpClient = null;
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, " closeTCPConnection--", excep);
                m_tcpClient.Close();
            }

            // Covers the disconnected branch and the catch path, which leave the field set.
            if (m_tcpClient != null)
            {
                m_tcpClient.Close();
            }
            m_tcpClient = null;
        }        
        #endregion

        
        /// <summary>
        /// Public entry for deleting already-downloaded mail from the server. Without a shared
        /// sslGlobalStream it opens its own connection with a three-minute read timeout, logs in
        /// and deletes. It then logs out and closes that connection. With a shared stream it only
        /// deletes and leaves the stream open. In both cases the set of mails comes from
        /// m_folderList, so a download must have filled it first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteServerMails()
        {
            SslStream sslStream = null;
            try
            {
                if (sslGlobalStream == null)
                {
                    CreateTcpClient(1);

                    if (isUse_Max_Value)
                        m_tcpClient.ReceiveTimeout = 60000;
                    else
                        m_tcpClient.ReceiveTimeout = RECEIVE_tIMEOUT;
                    sslStream = new SslStream(m_tcpClient.GetStream());
                    sslStream.ReadTimeout = 180000;

                    if (AuthenticateAndLogin(ref sslStream))
                    {
                        DeleteDownloadedMails(sslStream);
                    }
                }
                else
                    DeleteDownloadedMails(sslGlobalStream);
            }
            catch (Exception ee)
            {
                m_objLogFile.LogError(CLASS_NAME, "DeleteServerMails", ee);
            }
            finally
            {
                // The same null test decides cleanup, so a shared stream is never logged out or
                // closed here.
                if (sslGlobalStream == null)
                {
                    logout(sslStream, 1);
                    if (sslStream != null)
                    {
                        sslStream.Close();
                        sslStream.Dispose();
                        sslStream = null;
                    }
                    closeTCPConnection();
                }
            }
            m_objLogFile.LogInformation(CLASS_NAME + " DeleteServerMails Out DeleteServerMails Method.");
        }

        #region DeleteDownloadedMails
        /* *******************************************************************
                 Function Name  :    DeleteDownloadedMails()
                 Input(s)       :    sslStream
                 Output         :    
                 Description    :    Deletes the mails from server.
          ********************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteDownloadedMails(SslStream sslStream)
        {
            // For each folder entry with a MailList, reconnects if needed, selects the folder, and
            // hands each downloaded UID to deleteTheMailAfterDownloadComplete. The non-null
            // strings it returns are collected, and DeleteMailsFromTrash then flags and expunges
            // them in the trash folder. Exceptions end the whole pass and are only logged.
            m_objLogFile.LogInformation(CLASS_NAME + " DeleteDownloadedMails In DeleteDownloadedMails Method.");

            FolderContainEntry lFolders = null;
            ReceiveResponseParams lRawqData = null;
            string responseString = null;
            ArrayList Uid_InTrashList = null;

            try
            {
                foreach (string key in m_folderList.Keys)
                {
                    // Up to RETRY_DOWNLOADING_COUNT reconnect attempts; the loop proceeds even if
                    // all of them fail.
                    if (!m_tcpClient.Connected || !sslStream.CanWrite)
                    {
                        for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                        {
                            if (RETRY_Connection(ref sslStream))
                                break;
                        }
                    }
                    lFolders = m_folderList[key];

                    // Folders that downloaded nothing have no MailList and are skipped.
                    if (lFolders.MailList == null)
                        continue;
                    lRawqData = null;
                    lRawqData = new ReceiveResponseParams();
                    // The "$" is the IMAP command tag. The folder name is inserted as stored, so
                    // DownloadFolderName must already be in a form the server accepts.
                    lRawqData.command = "$ SELECT " + lFolders.DownloadFolderName + "\r\n";
                    lRawqData.ssl = sslStream;

                    // A folder whose result flag is false is skipped, and its mails stay on the
                    // server.
                    if (!lRawqData.result)
                    {
                        continue;
                    }
                    Uid_InTrashList = new ArrayList();
                    foreach (string keyUID in lFolders.MailList.Keys)
                    {
                        bool checkState = true;
                        // Reconnects before each UID if the connection dropped. If every attempt
                        // fails, the remaining UIDs of this folder are abandoned, but those
                        // collected so far still go to the trash step.
                        if (!m_tcpClient.Connected || !lRawqData.ssl.CanWrite)
                        {
                            checkState = false;
                            for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                            {
                                if (RETRY_Connection(ref lRawqData.ssl))
                                {
                                    checkState = true;
                                    break;
                                }
                            }
                        }
                        if (!checkState)
                        {
                            break;
                        }
                        lRawqData.bAppendDataTofile = false;
                        // The command held here is still the SELECT, so the folder is reselected
                        // before every deletion. After a forced close it is reconnected and sent
                        // once more.
                        receiveResponse(lRawqData);
                        if (lRawqData.isForceFullyCloseConnection)
                        {
                            for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                            {
                                if (RETRY_Connection(ref lRawqData.ssl))
                                {
                                    checkState = true;
                                    break;
                                }
                            }
                            receiveResponse(lRawqData);
                        }
                        // The returned string is later used as the UID argument of UID STORE while
                        // the trash folder is selected; null means nothing to purge for this mail.
                        responseString = deleteTheMailAfterDownloadComplete(lRawqData.ssl, lFolders.MailList[keyUID].Mail_Uid);
                        if (responseString != null)
                        {
                            Uid_InTrashList.Add(responseString);
                        }
                    }
                    // Runs once per folder; an empty list returns at once without selecting
                    // anything.
                    DeleteMailsFromTrash(Uid_InTrashList, lRawqData.ssl);
                }

            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "DeleteDownloadedMails", exp);
            }
            m_objLogFile.LogInformation(CLASS_NAME + " DeleteDownloadedMails Out DeleteDownloadedMails Method.");
        }
        #endregion

        #region DeleteMailsFromTrash
        /// <summary>
        /// Selects the trash folder and tries three names in turn. It marks each collected UID
        /// deleted and seen, then sends one EXPUNGE. EXPUNGE removes every message flagged deleted
        /// in the selected folder, not only those marked here. Failures are logged and never
        /// thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /*************************************************************
            *  Method Name  : DeleteMailsFromTrash
            *  Description  : delete all the mails in trash folder.
        ******************************************************************/
        private void DeleteMailsFromTrash(ArrayList Uid_InTrashList, SslStream sslStream)
        {
            m_objLogFile.LogInformation(CLASS_NAME + " DeleteMailsFromTrash In DeleteMailsFromTrash Method.");
            ReceiveResponseParams lRawqData = null;
            string responseString = null;
            try
            {
                if (Uid_InTrashList == null || Uid_InTrashList.Count == 0)
                    return;
                lRawqData = null;
                lRawqData = new ReceiveResponseParams();

                try
                {
                    // First choice is "[Gmail]/Trash"; "[Gmail]/Bin" is sent only when that select
                    // leaves result false.
                    lRawqData.command = "$ SELECT \"[Gmail]/Trash\"\r\n";
                }
                catch (Exception)
                {
                    lRawqData.command = "$ SELECT \"[Gmail]/Bin\"\r\n";
                }
                lRawqData.ssl = sslStream;
                lRawqData.bAppendDataTofile = false;
                receiveResponse(lRawqData);
                if (!lRawqData.result)
                {
                    // The flag is reset to true before the fallback select.
                    lRawqData.result = true;
                    lRawqData.command = "$ SELECT \"[Gmail]/Bin\"\r\n";
                    receiveResponse(lRawqData);
                }
                // The "Trash" fallback needs this exact response text; any other failure wording
                // skips it and leaves result as the previous attempt set it.
                if (lRawqData.DownloadingString.Equals("$ NO [TRYCREATE] SELECT error - Folder does not exist or server encountered an error\r\n"))
                {
                    lRawqData.result = true;
                    lRawqData.command = "$ SELECT \"Trash\"\r\n";
                    receiveResponse(lRawqData);
                }

                // Nothing is flagged or expunged unless one of the selects succeeded.
                if (lRawqData.result)
                {
                    foreach (string Uid_Search in Uid_InTrashList)
                    {
                        // A reconnect updates the local sslStream, and the fresh parameters below
                        // are built on it, so later commands use the new stream.
                        if (!m_tcpClient.Connected || !lRawqData.ssl.CanWrite)
                        {
                            for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                            {
                                if (RETRY_Connection(ref sslStream))
                                    break;
                            }
                        }
                        lRawqData = new ReceiveResponseParams();                        
                        // The .silent form asks the server not to echo the new flags for each
                        // message.
                        lRawqData.command = "$ UID STORE " + Uid_Search + " +FLAGS.silent (\\Deleted \\Seen)\r\n";
                        lRawqData.ssl = sslStream;
                        lRawqData.bAppendDataTofile = false;
                        responseString = receiveResponse(lRawqData);
                        // After a forced close the STORE is sent again once, and only if a
                        // reconnect succeeded.
                        if (lRawqData.isForceFullyCloseConnection)
                        {
                            bool checkState = false;
                            for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                            {
                                if (RETRY_Connection(ref sslStream))
                                {
                                    checkState = true;
                                    break;
                                }
                            }
                            lRawqData = new ReceiveResponseParams();
                            lRawqData.command = "$ UID STORE " + Uid_Search + " +FLAGS.silent (\\Deleted \\Seen)\r\n";
                            lRawqData.ssl = sslStream;
                            lRawqData.bAppendDataTofile = false;
                            if (checkState)
                            {
                                receiveResponse(lRawqData);
                                
                            }
                        }
                    }
                    lRawqData = null;
                    lRawqData = new ReceiveResponseParams();
                    // Sent once after all UIDs are flagged, with the same single-retry rule as the
                    // STORE commands.
                    lRawqData.command = "$ EXPUNGE\r\n";
                    lRawqData.ssl = sslStream;
                    lRawqData.bAppendDataTofile = false;
                    responseString = receiveResponse(lRawqData);
                    if (lRawqData.isForceFullyCloseConnection)
                    {
                        bool checkState = false;
                        for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                        {
                            if (RETRY_Connection(ref sslStream))
                            {
                                checkState = true;
                                break;
                            }
                        }
                        
                        lRawqData = new ReceiveResponseParams();
                        lRawqData = new ReceiveResponseParams();
                        lRawqData.command = "$ EXPUNGE\r\n";
                        lRawqData.ssl = sslStream;
                        lRawqData.bAppendDataTofile = false;
                        if (checkState)
                        {
                            responseString = receiveResponse(lRawqData);
                            
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "DeleteMailsFromTrash", exp);
            }
            m_objLogFile.LogInformation(CLASS_NAME + " DeleteMailsFromTrash Out DeleteMailsFromTrash Method.");
        }
        #endregion

        #region checkForConnection
        /* *******************************************************************
                Function Name  :    checkForConnection()
                Input(s)       :    p_TCPClient - TCPClient object
                Output         :    -
                Description    :    Checks whether TCPClient is in connected state
                                    when connection is lost witing for sufficent time.
                                    On losing of the internet connection it will try to 
                                    connect to server once the connection
                                    is available.
         ********************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkForConnection(ref TcpClient p_TCPClient, ref SslStream sslStream, bool resume)
        {
            // Returns true only when Resume is called and succeeds. Stopping sets
            // DownloadingStopExplicitly and returns false. A client that still reports connected
            // changes nothing and returns false. With no network, or with the network up but
            // resume off, it records the failure and clears m_bInternetConnection, which makes the
            // download loops stop.
            Boolean ll_bRetVal = false;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " checkForConnection In checkForConnection Method.");
                if (m_bStopProcess)
                {
                    m_objLogFile.LogInformation("checkForConnectionError Set as : :: DownloadingStopExplicitly");
                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                }
                else if (p_TCPClient == null || (p_TCPClient != null && p_TCPClient.Connected == false))
                {
                    if (InternetConnectionCheck())
                        if (resume)
                            ll_bRetVal = Resume();
                        else
                        {
                            m_objLogFile.LogInformation("checkForConnection ::::Error Set as : :: NetConnectionDisconnected");
                            LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected;
                            m_bInternetConnection = false;
                        }
                    else
                    {
                        m_objLogFile.LogInformation("checkForConnectionError Set as : :: NetworkNorAvaliable");
                        LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound;
                        m_bInternetConnection = false;
                        ll_bRetVal = false;
                    }
                }
            }
            catch (Exception except)
            {
                m_objLogFile.LogError(CLASS_NAME, "checkForConnection", except);
            }
            m_objLogFile.LogInformation(CLASS_NAME + " checkForConnection Out checkForConnection Method.");
            return ll_bRetVal;
        }
        #endregion

        #region DownloadFolderMails
        /// <summary>
        /// Downloads one folder. It selects the folder, gets its UID list and drops UIDs already
        /// downloaded. It queues the rest in batches to thread-pool workers running startIteration
        /// and waits until no batch is counted. It then retries failed mails up to m_MaxTriedCount
        /// rounds. The folder's LastDownloadedUID becomes "COMPLETED" only on an empty folder or a
        /// run that ends without stop or connection loss. A failed select, a null UID list or an
        /// exception leaves it unchanged for a later resume.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadFolderMails(string folderName, SslStream sslStream, FolderID p_folderId, bool ResumeDownloading, string LastDownloadedUid, string folderPath)
        {
            ReceiveResponseParams lRawqData = null;
            Dictionary<string, List<string>> lremainigmaildata = null;
            List<string> ldownloadmaildata = null;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " DownloadFolderMails Start Downloading for folder..." + folderName);
                // A new event per folder. The waits below wake only when this event is set, and
                // finish only when m_intThreadCounter falls; neither happens in this method.
                m_ManualResetEvent = new ManualResetEvent(false);
                if (m_bStopProcess)
                {
                    m_objLogFile.LogInformation("DownloadFolderMailsError code set as ::: DownloadingStopExplicitly");
                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                    return;
                }
                else if (InternetConnectionCheck() == false)
                {
                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound;
                    m_bInternetConnection = false;
                    return;
                }

                lRawqData = new ReceiveResponseParams();
                lRawqData.command = "$ SELECT " + folderName + "\r\n";
                lRawqData.ssl = sslStream;
                lRawqData.bAppendDataTofile = false;
                receiveResponse(lRawqData);
                int intPercent;
                int intStep;
                Dictionary<string, string> lDivideFolderList;
                int intCount;
                // Select failed: if the link is still up and readable the SELECT is sent once
                // more, otherwise retryConnection reconnects through ref. Still failing returns
                // without marking the folder complete.
                if (!lRawqData.result)
                {
                    bool call_check = false;
                    if (m_tcpClient.Connected && lRawqData.ssl.CanRead)
                    {
                        lRawqData = new ReceiveResponseParams();
                        lRawqData.command = "$ SELECT " + folderName + "\r\n";
                        lRawqData.ssl = sslStream;
                        lRawqData.bAppendDataTofile = false;
                        receiveResponse(lRawqData);
                        call_check = lRawqData.result;
                        m_objLogFile.LogInformation("Select folder is " + call_check.ToString());
                    }
                    else
                    {
                        call_check = retryConnection(folderName, ref sslStream);
                        m_objLogFile.LogInformation("Select folder retrying is " + call_check.ToString());
                    }
                    if (!call_check)
                    {
                        m_objLogFile.LogError(CLASS_NAME, "DownloadFolderMails", "Selection process failed for the folder : " + folderName);
                        return;
                    }
                }
                else
                {
                    m_objLogFile.LogInformation(CLASS_NAME + " DownloadFolderMails Select folder successfully--->" + folderName);
                }
                // Cleared before each GetUIDList call.
                UidList_Retried = false;
                m_UidList = new Dictionary<string, string>();              
                // m_UidList is a shared field; it is set to null again at the end of a normal
                // pass.
                m_UidList = GetUIDList(ResumeDownloading, LastDownloadedUid, sslStream);

                // The list is fetched again only when the connection is down. An empty list on a
                // live connection is taken as an empty folder.
                if (m_UidList == null || m_UidList.Count == 0)
                {
                    if (!m_tcpClient.Connected)
                    {
                        m_objLogFile.LogInformation("DownloadFolderMailsRetry getting list of uids.");
                        for (int retryCount = 0; retryCount < RETRY_DOWNLOADING_COUNT; retryCount++)
                        {
                            if (m_bStopProcess)
                            {
                                m_objLogFile.LogInformation("DownloadFolderMailsError Set as : :: DownloadingStopExplicitly");
                                LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                                break;
                            }
                            if (retryConnection(folderName, ref sslStream))
                            {
                                UidList_Retried = false;
                                m_UidList = GetUIDList(ResumeDownloading, LastDownloadedUid, sslStream);

                                if (m_UidList != null && m_UidList.Count > 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
               
                if (m_UidList != null)
                {
                    m_objLogFile.LogError(CLASS_NAME, "DownloadFolderMails", m_sUserName + " " + folderName + " Count:" + m_UidList.Count);
                    m_objLogFile.LogInformation("Folder Name :: " + folderName);
                    m_objLogFile.LogInformation(CLASS_NAME + " DownloadFolderMails UID LIST IS --->" + m_UidList.Count);
                }

                else
                {
                    m_objLogFile.LogInformation(CLASS_NAME + "DownloadFolderMails" + m_sUserName + " " + folderName + "Uid list is null.");
                    return;
                }


                // An empty folder is marked "COMPLETED" unless a stop is in progress.
                if (m_UidList.Count == 0)
                {
                    m_objLogFile.LogInformation(CLASS_NAME + "DownloadFolderMails" + m_sUserName + " " + folderName + " Uid list count is 0.");
                    if (m_bStopProcess == false)
                    {
                        m_folderList[p_folderId.m_strFolderID].LastDownloadedUID = "COMPLETED";
                    }

                    return;
                }

                
             

                try
                {
                    // Normalises the path into the key used for the downloaded-UID lookup. For a
                    // path written as "\\X\[Gmail]\Sent Mail\", the trailing backslash goes, and
                    // the first TrimStart removes every leading backslash. Replacing "\[Gmail]"
                    // then gives "X\Sent Mail". Errors leave the key as far as it got.
                    string ltrimedStr = folderPath;
                    try
                    {
                        if (ltrimedStr.EndsWith("\\"))
                        {
                            ltrimedStr = ltrimedStr.TrimEnd('\\');
                        }
                        if (ltrimedStr.StartsWith("\\\\"))
                        {
                            ltrimedStr = ltrimedStr.TrimStart('\\');
                            ltrimedStr = ltrimedStr.TrimStart('\\');
                        }
                        if (ltrimedStr.Contains("[Gmail]"))
                        {
                            ltrimedStr = ltrimedStr.Replace("\\[Gmail]", "");
                            ltrimedStr = ltrimedStr.Trim(' ');
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // The result is used only if it holds an entry under exactly the trimmed key;
                    // on any failure nothing is skipped and every UID is downloaded.
                    if (eGetDownloadedUIDListForFolder != null)
                    {
                        lremainigmaildata = eGetDownloadedUIDListForFolder(ltrimedStr);
                    }
                    if (lremainigmaildata != null && lremainigmaildata.Count > 0)
                    {
                        if (lremainigmaildata.ContainsKey(ltrimedStr))
                            ldownloadmaildata = lremainigmaildata[ltrimedStr];
                    }
                }
                catch (Exception)
                {
                }
                // Batch size is the UID count divided by 10, held between 10 and 25. For 50 UIDs,
                // 5 becomes 10; 180 gives 18; 1000 gives 100, capped at 25.
                intPercent = m_UidList.Keys.Count;
                intStep = intPercent / 10;
                if (intStep > 25)
                {
                    intStep = 25;
                }
                if (intStep < 10)
                    intStep = 10;

                lDivideFolderList = new Dictionary<string, string>();
                intCount = 0;

                foreach (string keyUID in m_UidList.Keys)
                {
                    try
                    {
                        if (m_bStopProcess)
                        {
                            LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                            break;

                        }

                        if (LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound ||
                            LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected
                            )
                        {
                            break;
                        }
                        if (m_bInternetConnection == false)
                        {
                            break;
                        }
                        if (m_IsDemo)
                            if (m_DemoMailCount >= 100)
                            {
                                LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingCompleted;
                                break;
                            }
                        // UIDs already recorded as downloaded for this folder are not queued
                        // again.
                        if (ldownloadmaildata != null && ldownloadmaildata.Count > 0)
                        {
                            if (ldownloadmaildata.Contains(keyUID))
                            {
                                continue;
                            }
                        }
                        lDivideFolderList.Add(keyUID, m_UidList[keyUID]);
                        intCount++;
                        // A full batch reserves a slot by incrementing m_intThreadCounter. The
                        // count includes this batch, so with m_MaxThreadCount 4 the fourth
                        // reservation reaches 4 and waits until the counter drops to 3. Reset
                        // before the wait makes WaitOne block until a later Set instead of passing
                        // on an old signal.
                        if (intCount == intStep)
                        {
                            ThreadData threadData;
                            intCount = 0;
                            if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                            {
                                m_ManualResetEvent.Reset();
                                //  waiting to each other threds complete the parsing process.

                                while (!((m_intThreadCounter < m_MaxThreadCount)))
                                    m_ManualResetEvent.WaitOne();

                            }
                            threadData = new ThreadData();
                            threadData.folderId = p_folderId;
                            threadData.folderName = folderName;
                            threadData.folderPath = folderPath;
                            // The batch is copied before Clear so the queued worker keeps its UIDs
                            // while the next batch fills the same dictionary.
                            threadData.mailIDDictionary = new Dictionary<string, string>(lDivideFolderList);
                            lDivideFolderList.Clear();
                            threadData.destinationPath = m_DestinationPath;
                            threadData.downLoadParams = m_downLoadParams;
                            threadData.ResumeDownload = ResumeDownloading;
                            WaitCallback waitCallback = new WaitCallback(startIteration);
                            ThreadPool.QueueUserWorkItem(waitCallback, threadData);
                            threadData = null;


                        }
                    }
                    catch (Exception exp)
                    {
                        // A failing UID is logged and the loop moves on to the next one.
                        m_objLogFile.LogError(CLASS_NAME, "DownloadFolderMailsforeach :::", exp);
                    }

                }

                // The last partial batch, smaller than intStep, is queued with the same
                // throttling.
                if (lDivideFolderList.Count > 0)
                {
                    if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                    {
                        m_ManualResetEvent.Reset();
                        //  waiting to each other threds complete the parsing process.

                        while (!((m_intThreadCounter < m_MaxThreadCount)))
                            m_ManualResetEvent.WaitOne();

                    }
                    ThreadData threadData = new ThreadData();
                    threadData.folderId = p_folderId;
                    threadData.folderName = folderName;
                    threadData.folderPath = folderPath;
                    threadData.mailIDDictionary = new Dictionary<string, string>(lDivideFolderList);
                    lDivideFolderList.Clear();
                    threadData.destinationPath = m_DestinationPath;
                    threadData.downLoadParams = m_downLoadParams;
                    threadData.ResumeDownload = ResumeDownloading;
                    WaitCallback waitCallback = new WaitCallback(startIteration);
                    ThreadPool.QueueUserWorkItem(waitCallback, threadData);


                }
                // Blocks until every batch queued for this folder is no longer counted, so the
                // retry pass and the completion mark see finished work.
                m_ManualResetEvent.Reset();
                while (m_intThreadCounter > 0)
                    m_ManualResetEvent.WaitOne();

                // Retries the mails listed as failed, at most m_MaxTriedCount rounds with a
                // one-second pause between rounds. Rounds stop early on the demo cap, a stop
                // request or a lost connection.
                if (m_InvalidMailList != null && m_InvalidMailList.Count > 0)
                {

                    int icount = 1;
                    while (m_InvalidMailList.Count > 0 && icount <= m_MaxTriedCount)
                    {
                        try
                        {
                            if (m_IsDemo)
                                if (m_DemoMailCount >= 100)
                                {
                                    LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingCompleted;
                                    break;
                                }
                            m_objLogFile.LogError(CLASS_NAME, "DownloadFolderMails()  ::", "Before Retry download the failed items from current folder " + folderName + "Retrycount = " + icount);
                            m_objLogFile.LogError(CLASS_NAME, "DownloadFolderMails()  ::", folderName + "   InvalidIDcount ::" + m_InvalidMailList.Count);
                            if (m_bStopProcess)
                            {
                                LastErrorCode = Reader2.ICloudReader.ErrorCode_Messages.DownloadingStopExplicitly;
                                break;
                            }
                            if (LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound ||
                                      LastErrorCode == Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected
                                      )
                            {
                                break;
                            }
                            if (m_bInternetConnection == false)
                            {
                                break;
                            }
                            downloadInvalidMails(ref lRawqData, p_folderId, folderName, folderPath, ResumeDownloading);
                            if (m_InvalidMailList.Count > 0 && icount <= m_MaxTriedCount)
                            {
                                if ((!m_bStopProcess && (LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound &&
                                      LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected)))
                                {
                                    if (m_bInternetConnection)
                                        Thread.Sleep(1000); //delay next request
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        icount++;
                    }

                    // When the retries end with the connection up and no stop, any mails still
                    // failing are dropped so they do not carry into the next folder. After a
                    // connection loss the list is kept.
                    if (!m_bStopProcess && (LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound &&
                                  LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected))
                        if (m_bInternetConnection)
                            m_InvalidMailList.Clear();
                }
                // The completion mark is set only when the folder ended without stop or connection
                // loss; otherwise LastDownloadedUID keeps its earlier value for a later resume.
                if (!m_bStopProcess && (LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.InternetConnectionNotFound &&
                                  LastErrorCode != Reader2.ICloudReader.ErrorCode_Messages.NetConnectionDisconnected))
                    if (m_bInternetConnection)
                    {
                        m_folderList[p_folderId.m_strFolderID].LastDownloadedUID = "COMPLETED";

                    }

                m_UidList = null;


            }
            catch (Exception except)
            {
                m_objLogFile.LogError(CLASS_NAME, " [DownloadFolderMails] ", except);

            }
            lRawqData = null;
            m_objLogFile.LogInformation("Out of DownloadFolderMails");


        }
        #endregion
        #endregion
    }
    #endregion
}
