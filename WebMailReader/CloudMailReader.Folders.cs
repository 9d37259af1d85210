/*
 * Lists an account's mail folders over a raw SSL IMAP stream and downloads or re-reads the mails
 * of one folder at a time. GetAllFolders sends a LIST command, strips the server's completion
 * lines from the reply, and cuts each remaining LIST entry down to a folder name in the caller's
 * list. processFolderItems picks its mode from the scan type of a freshly created
 * m_downLoadParams. In one mode it walks every message of the folder through the Chilkat IMAP
 * object, saves each as an .eml file and raises eGetMail. In the other it replays the mails
 * recorded in m_folderList through ProcessMAIL, while DownloadSelectedFolderMails opens its own
 * TCP/SSL session and hands the folder to DownloadFolderMails. All of these share m_bStopProcess,
 * m_bPauseProcess, m_StopingEvent, LastErrorCode, m_downLoadParams and m_folderList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2;
using System.Net.Sockets;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Threading;
using Chilkat;
namespace TORTEZA.WebMailReader
{
    public partial class CloudMailReader : ICloudReaderExtended
    {
        /// <summary>
        /// Get all folders
        /// </summary>
        private void GetAllFolders(SslStream sslStream, ref List<string> mailBoxList)
        {
            // Prefix for this method's error log entries.
            string message = string.Format(" [ {0} ] ", "GetAllMailBoxes");

            string[] arrFolders = null;
            string folders = null;
            string extractedFolder = null;
            string responseString = null;


            ReceiveResponseParams receiveResponseParams = null;

            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " GetAllFolders In GetAllFolders method.");
                // Stopping before any traffic returns with mailBoxList untouched.
                if (m_bStopProcess)
                    return;

                receiveResponseParams = new ReceiveResponseParams();
                // The "$" tag marks this command's own completion line ("$ OK ..."). LIST with an
                // empty reference and "*" asks for every mailbox at any depth.
                receiveResponseParams.command = "$ LIST \"\" \"*\"\r\n";
                receiveResponseParams.ssl = sslStream;
                receiveResponseParams.bAppendDataTofile = false;


                // The whole LIST reply comes back as one string and is parsed below.
                responseString = receiveResponse(receiveResponseParams);

                // Servers end the reply with different completion texts, so each known variant is
                // removed separately. The Contains/Replace forms remove the text wherever it
                // occurs, while the Substring forms cut everything from its last occurrence on.
                if (responseString.Contains("$ OK Success"))
                    responseString = responseString.Replace("$ OK Success", "").Trim();

                if (responseString.EndsWith("[THROTTLED]"))
                    responseString = responseString.Replace("[THROTTLED]", "").Trim();

                if (responseString.EndsWith("$ OK LIST completed"))
                    responseString = responseString.Replace("$ OK LIST completed", "").Trim();

                // String matching is case-sensitive, so "List" and "LIST" need their own checks.
                if (responseString.Contains("$ OK List completed"))
                {
                    responseString = responseString.Substring(0, responseString.LastIndexOf("$ OK List completed"));
                }
                    
                if (responseString.Contains("$ OK LIST completed"))
                {
                    responseString = responseString.Substring(0, responseString.LastIndexOf("$ OK LIST completed"));
                }
                    
                if (responseString.EndsWith("OK LIST completed\r\n"))
                    responseString = responseString.Replace("OK LIST completed\r\n", "").Trim();

                if (responseString.EndsWith("\r\n$ OK Completed\r\n"))
                    responseString = responseString.Replace("\r\n$ OK Completed\r\n", "").Trim();

                if (responseString.EndsWith("$ OK List completed.\r\n"))
                    responseString = responseString.Replace("$ OK List completed.\r\n", "").Trim();
                                
                responseString = responseString.Trim();

                // Each piece after the split is the part of one untagged "* LIST" line that
                // follows the word LIST, such as ` (\HasNoChildren) "/" "Sent"` followed by CRLF
                // and the next line's "*".
                arrFolders = Regex.Split(responseString, @"LIST");

                foreach (string strFolder in arrFolders)
                {
                    try
                    {
                        // Stopping records DownloadingStopExplicitly and leaves the remaining
                        // pieces unparsed, but the names gathered so far are still sorted below.
                        if (m_bStopProcess)
                        {
                            LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                            break;
                        }

                        folders = null;

                        // Path for entries whose hierarchy delimiter is "/". For `
                        // (\HasNoChildren) "/" "Sent"\r\n*`, the substring starts at `"/"`,
                        // removing it and trimming gives `"Sent"\r\n*`, TrimEnd('*') and Trim give
                        // `"Sent"`, TrimStart('"') gives `Sent"`, and the block at 111 drops the
                        // last quote, leaving `Sent`.
                        if (strFolder.Contains(@"""/"""))
                        {
                            folders = strFolder.Substring(strFolder.IndexOf(@"""/"""));
                            folders = folders.Replace(@"""/""", "").Trim();
                            folders = folders.TrimEnd(new char[] { '*' });
                            folders = folders.Trim();
                            folders = folders.TrimStart(new char[] { '"' });

                            // Drops a single trailing "[" left at the end of the name.
                            if (folders.EndsWith("["))
                                folders = folders.Remove(folders.LastIndexOf("["), 1).Trim();

                            if (folders.Contains("$ OK"))
                                folders = folders.Replace("$ OK", "").Trim();

                            // Removes an "OK" word left at the end of the piece by an untagged
                            // completion text.
                            if (Regex.IsMatch(folders, @"\sOK$"))
                                folders = Regex.Replace(folders, @"\s+OK$", "").Trim();


                            // Cuts at the last quote, so the closing quote of a quoted name and
                            // anything after it are dropped.
                            if (folders.EndsWith(@""""))
                            {
                                int IndexOf = folders.LastIndexOf(@"""");
                                folders = folders.Substring(0, IndexOf);
                            }

                            // Unless all mail is requested, the entry whose attribute text is
                            // exactly ` (\All \HasNoChildren) ` is skipped. That is the
                            // special-use folder that presents messages also held in other
                            // folders. Any other spacing or attribute set does not match.
                            if (m_downLoadParams.IsDownloadAll_MAIL == false)
                            {
                                extractedFolder = null;
                                extractedFolder = strFolder.Substring(0, strFolder.IndexOf(@"""/"""));
                                if (@" (\All \HasNoChildren) " == extractedFolder)
                                {
                                    continue;
                                }
                            }

                            // Only this branch checks for an empty name before adding.
                            if (!string.IsNullOrEmpty(folders))
                                mailBoxList.Add(folders);
                        }
                        else
                        {
                            // Path for entries without a "/" delimiter.
                            folders = strFolder;
                            // A lone "*" is the start of the next untagged line left behind by the
                            // split, not a folder.
                            if (folders.Equals("*") || folders.Equals("* "))
                            {
                                continue;
                            }

                            folders = folders.TrimEnd(new char[] { '*' });
                            // In the pattern the dot is a regex wildcard, so the split happens at
                            // any quote-character-quote sequence. Only the text before the first
                            // such sequence is kept, and a piece without one is kept whole.
                            string[] arrfolders = Regex.Split(folders, "\".\"");
                            folders = arrfolders[0];

                            // Drops the start of a tagged completion line that follows the last
                            // entry.
                            if (folders.EndsWith("\r\n$"))
                                folders = folders.Replace("\r\n$", "");

                            folders = folders.Replace("\r\n", "");
                            folders = folders.Trim();

                            if (folders.EndsWith("*"))
                                folders = folders.TrimEnd(new char[] { '*' });

                            // For a piece such as ` (\Noinferiors \HasNoChildren) "\\" INBOX`, the
                            // attribute and delimiter text is removed here. The quote, backslash
                            // and space trims below then leave `INBOX`.
                            if (folders.Contains(@"(\Noinferiors \HasNoChildren) ""\\"""))
                            {
                                folders = folders.Replace(@"(\Noinferiors \HasNoChildren) ""\\""", "");
                            }

                            folders = folders.Trim(new char[] { '"' });
                            folders = folders.Trim(new char[] { '\\' });
                            folders = folders.Trim(new char[] { '"' });
                            folders = folders.Trim();

                            // Adds whatever remains after trimming, with no empty-name check.
                            mailBoxList.Add(folders);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one piece is logged and the loop moves to the next piece.
                        m_objLogFile.LogError(CLASS_NAME, message + "::foreach :: ", ex);
                    }
                }

                // Sorts with the default string comparer into a new list. Because the parameter is
                // passed by ref, the caller's variable is switched to the sorted list.
                mailBoxList = mailBoxList.OrderBy(r => r).ToList();
            }
            catch (Exception ex)
            {
                // Errors are swallowed, so the caller keeps any names added so far, unsorted.
                m_objLogFile.LogError(CLASS_NAME, message, ex);
            }
            arrFolders = null;
            folders = null;
            receiveResponseParams = null;
            m_objLogFile.LogInformation(CLASS_NAME + " GetAllFolders Out GetAllFolders method.");
        }

        /// <summary>
        /// Function to process the mail items from a given folder and give out the count
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            // The IsCalculateMD5 flag sets m_IsDemo. When it is true, the full-scan loop in
            // processFolderItems stops once m_DemoMailCount reaches 100.
            m_IsDemo = p_objGetParams.IsCalculateMD5;
            return processFolderItems(p_objGetParams, p_objFolderIds);
        }

        /// <summary>
        /// Returns the number of mails handed to eGetMail for the folder. It fires
        /// eFolderItemsCompletion only when LastErrorCode already equals DownloadCompleted on exit.
        /// </summary>
        private uint processFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint nCnt = 0;
            Mail objMailItem = null;
            MailID objMailId = null;
            ClsFolderCompletion objFolderCompletion = null;
            FolderContainEntry objFolderContainEntry = null;
            string strfolderName = string.Empty;
            string strLastDownloadedUID = string.Empty;
            string FolderPath = string.Empty;
            Chilkat.Email mail = null;
            bool setFlags = false;
            try
            {

                objFolderCompletion = new ClsFolderCompletion();
                // The shared download parameters are replaced on every call, so values set by an
                // earlier call are gone before the scan type and filters are read.
                m_downLoadParams = new DownloadParams();
                if (m_downLoadParams.m_objScanType == ScanType.MailSystemScan)
                {
                    // The indexer throws for an unknown folder ID. The outer catch logs it and the
                    // method goes on to return 0.
                    objFolderContainEntry = m_folderList[p_objFolderIds.m_strFolderID];

                    strfolderName = objFolderContainEntry.DownloadFolderName;
                    strLastDownloadedUID = objFolderContainEntry.LastDownloadedUID;
                    FolderPath = objFolderContainEntry.foder.m_folderPath;

                    // A GetParams that is not a CloudGetParams throws here, while null passes the
                    // cast and skips the copy below.
                    CloudGetParams objCloudGetParam = (CloudGetParams)p_objGetParams;

                    if (objCloudGetParam != null)
                    {
                        m_downLoadParams.FromFilterDate = objCloudGetParam.FromFilterDate;
                        m_downLoadParams.ToFilterDate = objCloudGetParam.ToFilterDate;
                        m_downLoadParams.IsUseTimeSloatThrottleList = objCloudGetParam.IsUseTimeSloatThrottleList;
                        m_downLoadParams.ThrottleValueList = objCloudGetParam.ThrottleValueList;
                        m_downLoadParams.DownloadOnlyHeaders = objCloudGetParam.DownloadOnlyHeaders;
                        m_downLoadParams.IsDeleteTheServerMails = objCloudGetParam.IsDeleteTheServerMails;

                        // Called only after the throttle settings have been copied in.
                        CalcualteThrottling();
                    }
                
                    // Turns the stored folder path into the mailbox name passed to Chilkat. All
                    // double backslashes are removed, then as many leading characters as the
                    // mailbox name has, and remaining backslashes become "/". For a 3-character
                    // mailbox name and a path `Box\Sent\Old`, the result is `/Sent/Old`.
                    int folderlen = objFolderContainEntry.foder.m_strMailboxName.Length;
                    string FolderPath_local = FolderPath;
                    FolderPath_local = FolderPath_local.Replace("\\\\","");
                    FolderPath_local = FolderPath_local.Remove(0, folderlen);
                    FolderPath_local = FolderPath_local.Replace("\\", "/");
                    // On a failed select, LoginChilkat is tried up to three times until one
                    // succeeds, then the select is tried once more.
                    bool folderselect = imapChilkatCommon.imap.SelectMailbox(FolderPath_local);
                    if (!folderselect)
                    {
                        bool loginstatus = LoginChilkat();
                        if (!loginstatus)
                        {
                            loginstatus = LoginChilkat();
                            if (!loginstatus)
                                loginstatus = LoginChilkat();
                        }
                        folderselect = imapChilkatCommon.imap.SelectMailbox(FolderPath_local);
                    }

                    if (!folderselect)
                    {
                        // After the retry the method gives up on the folder and returns 0, with
                        // Chilkat's LastErrorText logged.
                        m_objLogFile.LogError(CLASS_NAME, " [processFolderItems] ", imapChilkatCommon.imap.LastErrorText);
                        return nCnt;
                    }


                        m_objLogFile.LogError(CLASS_NAME, " [ProcessMail] ", "start time is " + DateTime.Now.ToString());
                        m_objLogFile.LogError(CLASS_NAME, " [ProcessMail] ", "Num message count is " + imapChilkatCommon.imap.NumMessages.ToString());
                        // NumMessages counts the selected mailbox, and IMAP sequence numbers run
                        // from 1 to that count, which the loop follows.
                        int iTotalCount = imapChilkatCommon.imap.NumMessages;
                        int iTotalDeleteCount = iTotalCount;
                        // Collects the UID of each mail handed to eGetMail. The deletion pass
                        // below uses only these UIDs.
                        List<string> l_lstSavedUids = new List<string>();
                        if (iTotalCount > 0)
                        {
                            for (int j = 1; j <= iTotalCount; j++)
                            {
                                try
                                {
                                    if (m_IsDemo == true)
                                    {
                                        // Demo mode stops the folder once 100 mails have been
                                        // counted.
                                        if (m_DemoMailCount >= 100)
                                        {
                                            break;
                                        }
                                    }

                                    // SpipMailIDS holds sequence numbers as strings. A message
                                    // whose number, such as "7" for j = 7, appears there is
                                    // skipped without being fetched.
                                    if (objCloudGetParam.SpipMailIDS != null)
                                    {
                                        if (objCloudGetParam.SpipMailIDS.Count > 0)
                                        {
                                            int existingMailCount = objCloudGetParam.SpipMailIDS.Count(r => r == j.ToString());
                                            if (existingMailCount > 0)
                                                continue;
                                        }
                                    }

                                    // With false as the second argument, Chilkat treats j as a
                                    // sequence number, not a UID. A null result triggers one full
                                    // logout, disconnect and re-login, a reselect, and a single
                                    // refetch. If that also returns null, the next line throws and
                                    // the per-message catch logs it.
                                    mail = imapChilkatCommon.imap.FetchSingle(j, setFlags);
                                    if(mail == null)
                                    {
                                        bool unselect = imapChilkatCommon.imap.Logout();
                                        unselect = imapChilkatCommon.imap.Disconnect();
                                        imapChilkatCommon.imap = null;

                                        if (imapChilkatCommon.imap == null)
                                        {
                                            bool loginstatus = LoginChilkat();
                                            if (!loginstatus)
                                            {
                                                loginstatus = LoginChilkat();
                                                if (!loginstatus)
                                                    loginstatus = LoginChilkat();
                                            }
                                        }
                                        folderselect = imapChilkatCommon.imap.SelectMailbox(FolderPath_local);
                                       
                                        m_objLogFile.LogError(CLASS_NAME, " [ProcessMail] ", "Retry time is " + DateTime.Now.ToString());
                                        m_objLogFile.LogError(CLASS_NAME, " [ProcessMail] ", "Num message count is " + imapChilkatCommon.imap.NumMessages.ToString());
                                        mail = imapChilkatCommon.imap.FetchSingle(j, setFlags);

                                    }

                                    string strMime = mail.GetMime();
                                    // Chilkat adds "ckx-imap-uid" and "ckx-imap-seen" headers to
                                    // fetched mails. They carry the server UID and the seen state.
                                    string strUID = mail.GetHeaderField("ckx-imap-uid");
                                    Byte[] arrBytes = System.Text.Encoding.UTF8.GetBytes(strMime);
                                    MailManipulator objMail = new MailManipulator();
                                    objMail.m_objMail.MimeContent = arrBytes;
                                    objMail.m_objMail.m_objIPMClassType = IPMClassType.IPM_EMAIL;
                                    objMailId = null;

                                    // Fills the header-derived fields that later steps read, such
                                    // as TransportMessageHeader and SentOn.
                                    objMail.MailHeaderPropertiesMapping(arrBytes, FolderPath, m_DestinationPath, null);


                                    string strHeaderMD5 = createMD5Hash(objMail.m_objMail.TransportMessageHeader);

                                    objMail.m_objMail.m_objMailID = new MailID();
                                    objMail.m_objMail.m_objMailID.m_objFolderID = p_objFolderIds;
                                    // The server UID serves as the mail ID, the generic ID and the
                                    // unique generic ID.
                                    objMail.m_objMail.m_objMailID.m_strGenericID = objMail.m_objMail.m_objMailID.m_strMailID = strUID;
                                    objMail.m_objMail.m_objMailID.m_strUniqueGenericID = strUID;

                                // A seen flag of "YES" marks the mail as read, and any other value
                                // marks it unread.
                                if (mail.GetHeaderField("ckx-imap-seen").Equals("YES"))
                                    objMail.m_objMail.UnRead = false;
                                else
                                    objMail.m_objMail.UnRead = true;


                                // A new GUID per file name keeps repeated fetches of the same mail
                                // from overwriting each other.
                                objMail.m_objMail.m_strEMLFilePath = m_DestinationPath + @"\" + System.Guid.NewGuid().ToString() + ".eml";

                                    // The .eml file is written before the date filter runs, so
                                    // mails filtered out are still saved to disk.
                                    mail.SaveEml(objMail.m_objMail.m_strEMLFilePath);

                                // Filtering applies only when both bounds are set. Only the date
                                // parts are compared, inclusive at both ends, so a mail sent late
                                // on the To day still passes. A bound that DateTime.Parse cannot
                                // read makes each mail fail in the per-message catch.
                                if (!string.IsNullOrEmpty(m_downLoadParams.FromFilterDate) && !string.IsNullOrEmpty(m_downLoadParams.ToFilterDate))
                                {
                                    DateTime fromParse = DateTime.Parse(m_downLoadParams.FromFilterDate);
                                    DateTime toParse = DateTime.Parse(m_downLoadParams.ToFilterDate);
                                    if (objMail.m_objMail.SentOn.Date >= fromParse.Date && objMail.m_objMail.SentOn.Date <= toParse.Date)
                                    {
                                        // Without an eGetMail subscriber nothing is counted or
                                        // recorded for deletion.
                                        if (objMail.m_objMail != null && eGetMail != null)
                                        {
                                            eGetMail(objMail.m_objMail);
                                            nCnt++;
                                            l_lstSavedUids.Add(strUID);
                                        }
                                    }
                                }
                                else
                                {
                                    if (objMail.m_objMail != null && eGetMail != null)
                                    {
                                        eGetMail(objMail.m_objMail);
                                        nCnt++;
                                        l_lstSavedUids.Add(strUID);
                                        // Only this unfiltered branch updates m_DemoMailCount.
                                        // With a date filter the 100-mail demo limit is not
                                        // advanced.
                                        m_DemoMailCount = (int)nCnt;
                                    }
                                   
                                }
                            }
                                catch(Exception ex)
                                {
                                    // A failing message is logged and the loop continues with the
                                    // next sequence number.
                                    m_objLogFile.LogError(CLASS_NAME, " [processFolderItems] ", ex);
                                }
                            }
                        // Goes through the saved UIDs from last to first. Each one is fetched by
                        // UID (true as the second argument) and flagged Deleted on the server,
                        // with the same one-time reconnect and refetch on a null result.
                        if (m_downLoadParams.IsDeleteTheServerMails)
                        {
                            iTotalDeleteCount = l_lstSavedUids.Count;
                            while (iTotalDeleteCount != 0)
                            {

                                // Convert.ToInt32 throws on a UID that is not a number. The outer
                                // catch then ends the whole deletion pass.
                                mail = imapChilkatCommon.imap.FetchSingle(Convert.ToInt32(l_lstSavedUids[iTotalDeleteCount - 1]), true);
                                if (mail == null)
                                {
                                    bool unselect = imapChilkatCommon.imap.Logout();
                                    unselect = imapChilkatCommon.imap.Disconnect();
                                    imapChilkatCommon.imap = null;

                                    if (imapChilkatCommon.imap == null)
                                    {
                                        bool loginstatus = LoginChilkat();
                                        if (!loginstatus)
                                        {
                                            loginstatus = LoginChilkat();
                                            if (!loginstatus)
                                                loginstatus = LoginChilkat();
                                        }
                                    }
                                    folderselect = imapChilkatCommon.imap.SelectMailbox(FolderPath_local);
                                    mail = imapChilkatCommon.imap.FetchSingle(Convert.ToInt32(l_lstSavedUids[iTotalDeleteCount - 1]), true);

                                }
                                bool blnStatus = imapChilkatCommon.imap.SetMailFlag(mail, "Deleted", 1);
                                iTotalDeleteCount = iTotalDeleteCount - 1;
                            }
                        }
                    }
                }

                // case of downlaod only selected folders.
                else
                {
                    // Selected-folder mode. A pending stop returns 0 and records
                    // DownloadingStopExplicitly.
                    if (m_bStopProcess)
                    {
                        LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                        return nCnt;
                    }

                    // An unknown folder ID or a folder with no MailList yields 0 without an error
                    // code.
                    if (m_folderList.ContainsKey(p_objFolderIds.m_strFolderID))
                    {
                        if (m_folderList[p_objFolderIds.m_strFolderID].MailList == null)
                            return 0;

                        // MailList keys are mail ID strings. Each is parsed back into a MailID and
                        // read from its saved .eml file through ProcessMAIL.
                        foreach (string strMailUIDs in m_folderList[p_objFolderIds.m_strFolderID].MailList.Keys)
                        {
                            if (m_bStopProcess)
                            {
                                break;
                            }
                            objMailId = null;
                            objMailId = MailID.GetMailIDObject(strMailUIDs);
                            objMailItem = ProcessMAIL(p_objGetParams, objMailId);
                            if (objMailItem != null)
                            {
                                if (eGetMail != null)
                                {
                                    eGetMail(objMailItem);
                                    nCnt++;
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " [processFolderItems] ", ex);
            }
            finally
            {
                // Runs on every exit from the try. While paused, m_StopingEvent is signaled and at
                // once set back to non-signaled, so later waits block again.
                if (m_bPauseProcess)
                {
                    if (m_StopingEvent == null)
                        m_StopingEvent = new ManualResetEvent(false);
                    m_StopingEvent.Set();
                    m_StopingEvent.Reset();
                }
            }
            objMailItem = null;
            objMailId = null;

            // The completion record is built even after an exception, with the count reached so
            // far.
            objFolderCompletion.m_objFolderID = p_objFolderIds;
            objFolderCompletion.m_uiFolderItemsCnt = nCnt;


            if (m_downLoadParams.m_objScanType == ScanType.MailSystemScan)
            {
                // This method never sets LastErrorCode, so the completion event depends on the
                // value left by earlier calls, for example by DownloadSelectedFolderMails.
                if (LastErrorCode == ErrorCode_Messages.DownloadCompleted)
                {
                    if (eFolderItemsCompletion != null)
                        eFolderItemsCompletion(objFolderCompletion);

                    // In the full scan the folder's MailList is cleared unless server deletion is
                    // on. LastDownloadedUID becomes "COMPLETED", which makes
                    // DownloadSelectedFolderMails skip the folder later.
                    if(m_downLoadParams.IsDeleteTheServerMails == false)
                        if (m_folderList[p_objFolderIds.m_strFolderID].MailList != null)
                            m_folderList[p_objFolderIds.m_strFolderID].MailList.Clear();

                    m_folderList[p_objFolderIds.m_strFolderID].LastDownloadedUID = "COMPLETED";
                }
            }
            else
            {
                if (LastErrorCode == ErrorCode_Messages.DownloadCompleted)
                {
                    if (eFolderItemsCompletion != null)
                        eFolderItemsCompletion(objFolderCompletion);
                }
            }
            return nCnt;
        }

        /// <summary>
        /// Download Selected Folder Mails
        /// </summary>
        private bool DownloadSelectedFolderMails(FolderID p_objFolderID, GetParams p_objGetParams)
        {
            // Logs in on a new TCP/SSL connection and downloads one folder, resuming from the
            // folder's LastDownloadedUID. It returns false only on a stop or on no network before
            // login. Its other paths, including a caught exception, return true, and its outcome
            // goes into LastErrorCode.
            SslStream sslStream = null;

            FolderContainEntry objFolderContainEntry = null;
            string strfolderName = string.Empty;
            string strLastDownloadedUID = string.Empty;
            string FolderPath = string.Empty;
            CloudGetParams objCloudGetParam = null;
            bool bExecutionStatus = false;
            bool bDownloadAll = false;
            bool bDoLogin = false;
            try
            {
                m_objLogFile.LogInformation("DownloadSelectedFolderMails ::::Error Set as : :: Other");
                // LastErrorCode starts as Other, so only the success path in the finally block
                // turns it into DownloadCompleted.
                LastErrorCode = ErrorCode_Messages.Other;

                if (m_bStopProcess)
                {
                    m_objLogFile.LogInformation("DownloadSelectedFolderMails ::::Error Set as ::: ErrorCode_Messages.DownloadingStopExplicitly");
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                    return false;
                }

                if (!InternetConnectionCheck())
                {
                    m_objLogFile.LogInformation("DownloadSelectedFolderMails ::::Error Set as ::: ErrorCode_Messages.NetworkNorAvaliable");
                    LastErrorCode = ErrorCode_Messages.NetworkNorAvaliable;
                    // Set so the finally block treats the connection as broken. With
                    // NetworkNorAvaliable recorded, the reconnect there runs only if
                    // m_bInternetConnection is set.
                    bExecutionStatus = true;
                    return false;
                }

                // Same cast and copy of filter and throttle settings as in processFolderItems. A
                // non-CloudGetParams argument throws into the catch below.
                objCloudGetParam = (CloudGetParams)p_objGetParams;

                if (objCloudGetParam != null)
                {
                    m_downLoadParams.FromFilterDate = objCloudGetParam.FromFilterDate;
                    m_downLoadParams.ToFilterDate = objCloudGetParam.ToFilterDate;
                    m_downLoadParams.IsUseTimeSloatThrottleList = objCloudGetParam.IsUseTimeSloatThrottleList;
                    m_downLoadParams.ThrottleValueList = objCloudGetParam.ThrottleValueList;
                    m_downLoadParams.DownloadOnlyHeaders = objCloudGetParam.DownloadOnlyHeaders;
                    m_downLoadParams.IsDeleteTheServerMails = objCloudGetParam.IsDeleteTheServerMails;

                    CalcualteThrottling();
                }

                // CreateTcpClient fills m_tcpClient. The socket receive timeout is 60 s when
                // isUse_Max_Value is set and RECEIVE_tIMEOUT otherwise, and SSL reads time out
                // after 120 s.
                CreateTcpClient(1);

                if (isUse_Max_Value)
                    m_tcpClient.ReceiveTimeout = 60000;
                else
                    m_tcpClient.ReceiveTimeout = RECEIVE_tIMEOUT;

                sslStream = new SslStream(m_tcpClient.GetStream());
                sslStream.ReadTimeout = 120000;

                // The stream is passed by ref. After a successful login it is also published as
                // sslGlobalStream for the rest of the class.
                if (AuthenticateAndLogin(ref sslStream))
                {
                    bDoLogin = true;
                    sslGlobalStream = sslStream;
                }
                if (bDoLogin)
                {
                    objFolderContainEntry = m_folderList[p_objFolderID.m_strFolderID];
                    strfolderName = objFolderContainEntry.DownloadFolderName;
                    strLastDownloadedUID = objFolderContainEntry.LastDownloadedUID;
                    FolderPath = objFolderContainEntry.foder.m_folderPath;
                    // An empty LastDownloadedUID means a download from the start, and any other
                    // value means resume from that UID.
                    if(string.IsNullOrEmpty(strLastDownloadedUID))
                        bDownloadAll = false;
                    else
                        bDownloadAll = true;


                    // "COMPLETED" is the marker processFolderItems writes after a finished folder.
                    // The folder is reported done without downloading, and the finally block still
                    // runs.
                    if (bDownloadAll && strLastDownloadedUID == "COMPLETED")
                    {
                        LastErrorCode = ErrorCode_Messages.DownloadCompleted;
                        return true;
                    }


                    if (m_bStopProcess)
                    {
                        m_objLogFile.LogInformation("DownloadSelectedFolderMails ::::Error Set as : :: DownloadingStopExplicitly");
                        LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                        return false;
                    }

                    // Does the actual fetching on the logged-in stream, passing the resume UID and
                    // the folder path.
                    DownloadFolderMails(strfolderName, sslStream, p_objFolderID, bDownloadAll, strLastDownloadedUID, FolderPath);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. The method still reaches its final return
                // true.
                m_objLogFile.LogError(CLASS_NAME, "DownloadSelectedFolderMails", ex);
            }
            finally
            {
                m_objLogFile.LogInformation("In Finally DownloadSelectedFolderMails");
                // The connection counts as broken if the client is not connected, login failed, or
                // the stream cannot read or write. Short-circuit evaluation touches sslStream only
                // when bDoLogin is true, and by then sslStream has been assigned.
                if (m_tcpClient != null && !(m_tcpClient.Connected && bDoLogin != false && sslStream.CanRead && sslStream.CanWrite))
                {
                    m_objLogFile.LogInformation("tcpClient.Connected :" + m_tcpClient.Connected.ToString() + " Authenticated:" + bDoLogin.ToString() + " sslstream.CanRead:" + (sslStream != null && sslStream.CanRead).ToString() + " sslstream.CanWrite  : " + (sslStream != null && sslStream.CanWrite).ToString());
                    m_objLogFile.LogInformation("disconnected");
                    bExecutionStatus = true;
                }
                // Skipped only for a throttle or network error while m_bInternetConnection is
                // false. Otherwise a broken connection is handed to checkForConnection. A healthy
                // one records DownloadCompleted, or DownloadingStopExplicitly if a stop was
                // requested. For example, a run that logged in and kept an open stream ends with
                // LastErrorCode Other here and leaves with DownloadCompleted.
                if ((!(LastErrorCode == ErrorCode_Messages.ThrottleLimitExceeded || LastErrorCode == ErrorCode_Messages.NetworkNorAvaliable)) || m_bInternetConnection)
                {
                    if (bExecutionStatus)
                        checkForConnection(ref m_tcpClient, ref sslStream, false);
                    else
                    {
                        if (!m_bStopProcess)
                        {
                            m_objLogFile.LogInformation("DownloadSelectedFolderMails ::::Error Set as : :: DownloadCompleted");
                            LastErrorCode = ErrorCode_Messages.DownloadCompleted;
                        }
                        else
                        {
                            m_objLogFile.LogInformation("DownloadSelectedFolderMails ::::Error Set as : :: DownloadingStopExplicitly");
                            LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                        }
                    }
                }

                // Same pause signal as in processFolderItems, so a thread waiting on
                // m_StopingEvent is woken when this method ends.
                if (m_bPauseProcess)
                {
                    if (m_StopingEvent == null)
                        m_StopingEvent = new ManualResetEvent(false);
                    m_StopingEvent.Set();
                    m_StopingEvent.Reset();
                }

            }

            return true;

        }

        /// <summary>
        /// Public entry for reading one stored mail. It returns null when the mail is not in
        /// m_folderList or cannot be read.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            return ProcessMAIL(p_objGetParams, p_objMailId);
        }

        /// <summary>
        /// Fetch for a sigle mail from a given UID.
        /// </summary>
        private Mail ProcessMAIL(GetParams p_objGetParams, MailID p_objMailId)
        {
            // Rebuilds one mail from the .eml file recorded for it in m_folderList, using the
            // entry's completion flag and UID. It returns null on a stop, an unknown folder, an
            // unknown mail key, an entry without a file name, or an error.
            Mail objMailItem = null;
            string strMailIDKey = null;
            string strMimeFileName = null;
            MailManipulator objMail = null;
            AttachFilterOptions objAtttachFilter = null;
            bool bIsDownloadComplated = false;
            string strUID = null;

            try
            {
                if (m_bStopProcess)
                    return null;

                // A null GetParams is allowed and simply means no attachment filter.
                if (p_objGetParams != null)
                    objAtttachFilter = p_objGetParams.AttachFilter;

                // The unique ID is the key under which the folder's MailList stores this mail.
                strMailIDKey = p_objMailId.GetUniqueID();

                if (m_folderList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID))
                {
                    if (m_folderList[p_objMailId.m_objFolderID.m_strFolderID].MailList.ContainsKey(strMailIDKey))
                    {
                        strMimeFileName = m_folderList[p_objMailId.m_objFolderID.m_strFolderID].MailList[strMailIDKey].EmlFileName;
                        bIsDownloadComplated = m_folderList[p_objMailId.m_objFolderID.m_strFolderID].MailList[strMailIDKey].IsproperDownloaded;
                        strUID = m_folderList[p_objMailId.m_objFolderID.m_strFolderID].MailList[strMailIDKey].Mail_Uid;


                        if (string.IsNullOrEmpty(strMimeFileName))
                            return null;
                            
                        objMail = new MailManipulator();
                        // Attachments found while parsing are routed to
                        // m_objMailManipulator_eGetAttachment.
                        objMail.eGetAttachment += new AttachmentFound1(m_objMailManipulator_eGetAttachment);
                        objMail.m_objMail = new Mail();
                        objMail.m_objMail.m_objMailID = p_objMailId;
                        objMail.m_objMail.m_objIPMClassType = IPMClassType.IPM_MESSAGE;

                        // The text after the last "-" of the mail ID encodes the read state.
                        // "abc-1" gives UnRead false and "abc-0" gives UnRead true, while an ID
                        // without "-" leaves UnRead at the new Mail's default.
                        string strMailID = p_objMailId.m_strMailID;
                        int IndexOfChar = -1;
                        if (strMailID.Contains("-"))
                            IndexOfChar = strMailID.LastIndexOf("-");
                        if (IndexOfChar != -1)
                        {
                            string UnRead = strMailID.Substring(IndexOfChar + 1).Trim();
                            if (UnRead.Equals("1"))
                            {
                                objMail.m_objMail.UnRead = false;
                            }
                            else
                            {
                                objMail.m_objMail.UnRead = true;
                            }
                            UnRead = null;
                        }
                        bool bCompleteMailRead = false;

                        // ProcessMail parses the saved file into the returned Mail. The
                        // bCompleteMailRead output is not used here.
                        objMailItem = ProcessMail(strMimeFileName, m_folderList[p_objMailId.m_objFolderID.m_strFolderID].foder.m_folderPath, p_objMailId, false, objAtttachFilter, false, objMail, out bCompleteMailRead,bIsDownloadComplated,strUID);
                    }
                }
            }

            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " [ProcessMail] ", ex);
            }
            finally
            {
                // Pulses m_StopingEvent while paused, as in the other entry points.
                if (m_bPauseProcess)
                {
                    if (m_StopingEvent == null)
                        m_StopingEvent = new ManualResetEvent(false);
                    m_StopingEvent.Set();
                    m_StopingEvent.Reset();
                }
            }
            strMailIDKey = null;
            strMimeFileName = null;
            objMail = null;
            objAtttachFilter = null;
            return objMailItem;
        }

        /// <summary>
        /// Reads each given mail through ProcessMAIL and counts only those that are non-null and
        /// actually handed to eGetMail. With no subscriber, each mail is still read but 0 is
        /// returned.
        /// </summary>
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            uint count = 0;
            Mail mailItem = null;
            foreach (MailID mailID in p_objMailId)
            {
                // A stop leaves the remaining IDs unread and returns the count so far.
                if (m_bStopProcess)
                {
                    break;
                }
                mailItem = ProcessMAIL(p_objGetParams, mailID);
                if (eGetMail != null)
                {
                    if (mailItem != null)
                    {
                        count++;
                        eGetMail(mailItem);
                    }

                }

            }
            // Pulses m_StopingEvent once after the whole list instead of per mail.
            if (m_bPauseProcess)
            {
                if (m_StopingEvent == null)
                    m_StopingEvent = new ManualResetEvent(false);
                m_StopingEvent.Set();
                m_StopingEvent.Reset();
            }
            return count;
        }
    }
}
