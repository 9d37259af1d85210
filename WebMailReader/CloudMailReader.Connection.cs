/*
 * Implements the IMAP-over-TLS connection layer of the cloud mail reader. It opens a TCP
 * connection, wraps it in a TLS 1.2 stream, reads and discards the server greeting, and logs in
 * with a "$"-tagged LOGIN command. Each later command goes through receiveResponse, which writes
 * the command and passes the stream to GetDownloadedString. That method reads chunks until a
 * completion or error line appears, then returns the accumulated text or appends it to a file.
 * Server folder paths become folder records cached in m_folderList under an MD5 hex key, parents
 * first, and ProcessMail later attaches downloaded EML files to those cached folders; helpers
 * convert folder names to and from IMAP modified UTF-7.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2.ICloudReader;


namespace TORTEZA.WebMailReader
{
    public partial class CloudMailReader : ICloudReaderExtended
    {
        //// Description: This function checks whether the characters are printable or not.
        //// Param name="c" character.
        //// Returns .
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool isPrintable(char c)
        {
            // Accepts only printable ASCII, space (0x20) through tilde (0x7E). Tabs, control
            // characters and anything above 0x7E return false, which makes encode gather them into
            // an encoded run.
            return c >= '\x0020' && c <= '\x007e';
        }

        //// Description: Encodes the Folder Name
        //// Param name="text" text.
        //// Returns string value.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string encode(string text)
        {
            // stringBuilder collects the output. stringBuilder2 holds the current run of
            // non-printable characters until a printable character or the end of the input forces
            // it to be encoded.
            StringBuilder stringBuilder = null;
            StringBuilder stringBuilder2 = null;
            bool flag = true;
            try
            {
                // Fast path: the scan stops at the first character that is non-printable or '&'
                // and leaves flag false. For example "Inbox" is returned as is, while "R&D" goes
                // through the encoding pass.
                for (int index = 0; flag && index < text.Length; ++index)
                    flag = CloudMailReader.isPrintable(text[index]) && text[index] != '&';
                if (flag)
                    return text;
                stringBuilder = new StringBuilder();
                stringBuilder2 = new StringBuilder();
                for (int index = 0; index < text.Length; ++index)
                {
                    char c = text[index];
                    if (CloudMailReader.isPrintable(c))
                    {
                        // A printable character ends any pending run. The run must be flushed
                        // before the character is appended, so the output keeps the input order.
                        if (stringBuilder2.Length > 0)
                        {
                            // The framework's UTF-7 output is ASCII, so the UTF-8 decode only
                            // turns those bytes back into a string. The two character replacements
                            // then apply to the whole encoded run.
                            stringBuilder.Append(Encoding.UTF8.GetString(Encoding.UTF7.GetBytes(stringBuilder2.ToString())).Replace('/', ',').Replace('+', '&'));
                            // A fresh builder starts the next run; keeping the old one would
                            // encode the characters already emitted a second time.
                            stringBuilder2 = new StringBuilder();
                        }
                        // '&' is printable but opens an encoded block in this form, so a literal
                        // ampersand is written as "&-". For example "R&D" becomes "R&-D".
                        if (c == '&')
                            stringBuilder.Append("&-");
                        else
                            stringBuilder.Append(c);
                    }
                    else
                        stringBuilder2.Append(c);
                }
                // A run still open at the end of the input, such as trailing non-ASCII characters,
                // has no following printable character to trigger the flush above, so it is
                // emitted here.
                if (stringBuilder2.Length > 0)
                    stringBuilder.Append(Encoding.UTF8.GetString(Encoding.UTF7.GetBytes(stringBuilder2.ToString())).Replace('/', ',').Replace('+', '&'));
            }
            catch (Exception)
            {
            }
            stringBuilder2 = null;
            return stringBuilder.ToString();
        }

        //// Description: Calculates the Mail flag which indicates Read/Unread
        //// Param name="ResultString" Mail response string.
        //// Returns string value.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMailFlag(string ResultString)
        {
            // Classifies a FETCH response only by whether the text \Seen appears anywhere in it:
            // present gives "read", absent gives "unread". A null response throws inside the try,
            // is logged, and the method returns null.
            string str = null;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " getMailFlag In getMailFlag Method.");
                if (ResultString.Contains("\\Seen"))
                    str = "read";
                if (!ResultString.Contains("\\Seen"))
                    str = "unread";
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " [getMailFlag] ", ex);
            }
            m_objLogFile.LogInformation(CLASS_NAME + " getMailFlag Out getMailFlag Method.");
            return str;
        }

        //// Description: Generate Folder Object
        //// Param name="FolderPath" Folder path.
        //// Param name="sslStream" SslStream value.
        //// Returns FolderID.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FolderID generateFolderObject(string FolderPath, ref SslStream sslStream)
        {
            // Builds or reuses the folder record for a slash-separated server path and returns its
            // ID. It recurses on the parent path first, so each ancestor is created, cached and
            // announced before the child. A null or empty path returns null, which is also how the
            // recursion ends above a top-level folder.
            int slashIndex = 0;
            string parentFolderPath = null;
            Folder folder = null;
            FolderID folderId = null;
            FolderID parentFolderId = null;
            string folderName = null;
            FolderContainEntry folderContainEntry = null;
            string folderKey = null;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " generateFolderObject In generateFolderObject method.");
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return null;
                }
                if (string.IsNullOrEmpty(FolderPath))
                    return null;
                // The 32-character MD5 hex of the full path is both the cache key and the folder
                // ID string, so a path maps to the same ID on every call. The stop check right
                // after guards against the shortened hash that a cancelled createMD5Hash returns.
                folderKey = this.createMD5Hash(FolderPath);
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return null;
                }
                // A cached path returns its existing ID at once. This also keeps the later Add
                // from throwing on a duplicate key when a parent is reached again through a
                // sibling folder.
                if (this.m_folderList.ContainsKey(folderKey))
                {
                    folderContainEntry = this.m_folderList[folderKey];
                    if (folderContainEntry != null)
                        return folderContainEntry.foder.m_objFolderID;
                }
                // Splits at the last '/'. For "Inbox/Work/Reports" slashIndex is 10, giving parent
                // "Inbox/Work" and name "Reports". A path with no slash, or whose last slash is at
                // index 0, keeps slashIndex at 0 and has no parent path.
                if (FolderPath.Contains("/"))
                    slashIndex = FolderPath.LastIndexOf("/");
                if (slashIndex > 0)
                    parentFolderPath = FolderPath.Substring(0, slashIndex);
                if (slashIndex > 0)
                    folderName = FolderPath.Substring(slashIndex + 1);
                else
                    folderName = FolderPath;
                string str2 = null;
                if (!string.IsNullOrEmpty(str2))
                    folderName = str2;
                folderId = new FolderID(this.m_objMailbox.m_objMailboxID.m_strReaderID, this.m_objMailbox.m_objMailboxID.m_strMailboxID, folderKey, FolderType.OTHER_FOLDERS);
                // With a null parent path the recursive call returns null. Top-level folders
                // therefore get the mailbox ID as their parent ID in the next step.
                parentFolderId = this.generateFolderObject(parentFolderPath, ref sslStream);
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return null;
                }
                // A child folder points at its parent's folder ID, and a top-level folder points
                // at the mailbox ID.
                folder = parentFolderId != null ? new Folder(folderId, this.m_objMailbox.m_strMailboxName, parentFolderId.m_strFolderID, folderName) : new Folder(folderId, this.m_objMailbox.m_strMailboxName, this.m_objMailbox.m_objMailboxID.m_strMailboxID, folderName);
                folder.m_FolderType = FolderType.OTHER_FOLDERS;
                if (FolderPath.Contains("/"))
                    slashIndex = FolderPath.LastIndexOf("/");
                string pathInMailbox = FolderPath;
                if (!string.IsNullOrEmpty(str2))
                    pathInMailbox = str2;
                if (pathInMailbox.Contains("/"))
                    pathInMailbox = pathInMailbox.Replace("/", "\\");
                // Builds a backslash display path with a trailing separator. With mailbox "Box"
                // and path "Inbox/Work" the result is \\Box\Inbox\Work\.
                folder.m_folderPath = @"\\" + this.m_objMailbox.m_strMailboxName + "\\" + pathInMailbox + "\\";
                folderContainEntry = new FolderContainEntry();
                folderContainEntry.foder = folder;
                // Keeps the original slash-separated server path wrapped in double quotes, unlike
                // m_folderPath, which uses backslashes and the mailbox name.
                folderContainEntry.DownloadFolderName = "\"" + FolderPath + "\"";
                if (this.m_downLoadParams.IsIncludeFolders && !string.IsNullOrEmpty(str2))
                {
                    if (this.m_downLoadParams.IncludeFoldrList.Contains(str2.ToUpper()))
                        this.m_folderList.Add(folderId.m_strFolderID, folderContainEntry);
                }
                else
                    this.m_folderList.Add(folderId.m_strFolderID, folderContainEntry);
                // The folder is registered before the event fires. Because the parent call above
                // has already finished, handlers see a parent folder before any of its children.
                if (this.eGetFolder != null && !this.m_bStopProcess)
                    this.eGetFolder(folder);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, " [ generateFolderObject ] ", ex);
            }
            parentFolderPath = null;
            folder = null;
            parentFolderId = null;
            folderName = null;
            folderContainEntry = null;
            folderKey = null;
            m_objLogFile.LogInformation(this.CLASS_NAME + " generateFolderObject Out generateFolderObject method.");
            return folderId;
        }

        //// Description: Create MD5Hash
        //// Param name="input" Input string.
        //// Returns string value.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string createMD5Hash(string input)
        {
            // Hashes the UTF-8 bytes of input and writes each of the 16 digest bytes as two
            // uppercase hex digits, giving 32 characters. If m_bStopProcess turns true mid-loop
            // the hex is cut short. On an exception the text built so far, possibly empty, is
            // returned.
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(input);
                    byte[] hash = md5.ComputeHash(bytes);
                    for (int index = 0; index < hash.Length; ++index)
                    {
                        if (this.m_bStopProcess)
                            break;
                        stringBuilder.Append(hash[index].ToString("X2"));
                    }
                    bytes = null;
                    hash = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, "createMD5Hash", ex);
            }
            return stringBuilder.ToString();
        }

        //// Description: Create TCPClient
        //// Param name="numOfAttempToCreateTCPClient" Number of attempts to create TCPClient.
        //// Returns.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTcpClient(int numOfAttempToCreateTCPClient)
        {
            // Replaces the current connection with a new plain TCP connection, without TLS, to
            // m_hostName on PortNumber. Calls with an attempt count above 3 do nothing, and a
            // stopped process only records USER_CANCELLED.
            string strMethodName = "[ " + nameof(CreateTcpClient) + " ] ";
            try
            {
                m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " In CreateTcpClient method.");
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                }
                else
                {
                    if (numOfAttempToCreateTCPClient > 3)
                        return;
                    // The previous client is closed before the field is overwritten. If the new
                    // connection then fails, the exception is only logged and m_tcpClient still
                    // refers to the closed client.
                    this.closeTCPConnection();
                    this.m_tcpClient = new TcpClient(this.m_hostName, this.PortNumber);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, strMethodName, ex);
            }
            m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " out CreateTcpClient method.");
        }

        //// Description: Quotes a value as an IMAP quoted string.
        //// Param name="value" value.
        //// Returns string value.
        private static string quoteImapString(string value)
        {
            // A null value becomes the empty quoted string "".
            if (value == null)
                return "\"\"";
            // CR and LF are removed because they would end the command line. Backslashes are
            // escaped before quotes, so the backslashes added for quotes are not doubled; for
            // example a"b\c becomes "a\"b\\c".
            return "\"" + value.Replace("\r", "").Replace("\n", "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        //// Description: Authenticate and login.
        //// Param name="ssl" SslStream value.
        //// Returns true/false.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AuthenticateAndLogin(ref SslStream ssl)
        {
            // Runs the connection sequence: a TLS handshake, tried a second time if the first
            // fails, then a read that discards the server greeting, then the LOGIN command.
            // Returns true only when the LOGIN reply passes chkForSuccessfulResponse. A failed
            // handshake returns false without setting LastErrorCode, while a rejected login sets
            // LOGINFAILED.
            string strMethodName = "[ " + nameof(AuthenticateAndLogin) + " ] ";
            string replyString = null;
            bool bLoginResult = false;
            ReceiveResponseParams responseParams = null;
            int retryCount = 0;
            try
            {
                m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " In AuthenticateAndLogin method.");
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return false;
                }
                // AuthenticateASClient assigns ssl through the ref parameter. After a successful
                // call, ssl refers to a new TLS stream over a fresh TCP connection.
                bool bAuthenticated = this.AuthenticateASClient(ref ssl, 1);
                if (!bAuthenticated)
                {
                    ++retryCount;
                    if (this.AuthenticateASClient(ref ssl, 1))
                    {
                        bAuthenticated = true;
                        retryCount = this.RETRY_DOWNLOADING_COUNT;
                    }
                }
                if (bAuthenticated)
                {
                    m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " AuthenticateASClient authenticate host successfully");
                    responseParams = new ReceiveResponseParams();
                    responseParams.command = "";
                    responseParams.ssl = ssl;
                    responseParams.bAppendDataTofile = false;
                    // An empty command makes receiveResponse write nothing, and
                    // GetDownloadedString stops after one read without keeping the data. This call
                    // therefore just consumes the server greeting before LOGIN is sent.
                    this.receiveResponse(responseParams);
                    responseParams = null;
                    responseParams = new ReceiveResponseParams();
                    // '$' is the command tag. Completion detection in GetDownloadedString and
                    // chkForSuccessfulResponse looks for "$ OK", so commands sent through
                    // receiveResponse rely on this tag. Both credentials go through
                    // quoteImapString, so spaces, quotes or backslashes in them stay inside one
                    // argument.
                    responseParams.command = "$ LOGIN " + quoteImapString(this.m_sUserName) + " " + quoteImapString(this.m_sPassword) + "\r\n";
                    responseParams.ssl = ssl;
                    responseParams.bAppendDataTofile = false;
                    replyString = this.receiveResponse(responseParams);
                    bLoginResult = this.chkForSuccessfulResponse(replyString);
                    if (!bLoginResult)
                    {
                        m_objLogFile.LogInformation(strMethodName + " ::::Error Set as : :: LoginFailed");
                        this.LastErrorCode = ErrorCode_Messages.LOGINFAILED;
                        m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " Login Failed ");
                    }
                    else
                    {
                        m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " Login successfully");
                    }
                }
                else
                {
                    m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " AuthenticateASClient failed");
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, strMethodName, ex);
            }
            replyString = null;
            m_objLogFile.LogInformation(this.CLASS_NAME + " " + strMethodName + " Out AuthenticateAndLogin method.");
            return bLoginResult;
        }

        //// Description: Checks for the successful response.
        //// Param name="response" 
        //// Returns true/false.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool chkForSuccessfulResponse(string response)
        {
            // Counts a reply as success if it contains the tagged "$ OK" or the word "Success"
            // anywhere, or if it ends, ignoring case, with "logged in" and CRLF. Null or empty
            // replies count as failure; receiveResponse returns null after cancellation or loss of
            // connectivity.
            if (!string.IsNullOrEmpty(response))
            {
                if (response.Contains("$ OK") || (response.Contains("Success") || response.Contains("$ OK AUTHENTICATE")) || response.ToLower().EndsWith("logged in\r\n"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        //// Description: Authentication done as client.
        //// Param name="sslStream" SslStream value.  
        //// Param name="AttemptToAuthenticateCnt" Number of attempts to authenticate.
        //// Returns true/false.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AuthenticateASClient(ref SslStream sslStream, int AttemptToAuthenticateCnt)
        {
            // Opens a new TCP connection and performs a TLS 1.2 client handshake on it, storing
            // the client in m_tcpClient and the stream in sslStream. Any exception leaves the
            // result false. Counts above 4 skip the attempt. Exceptions are logged only when the
            // count is 4 or more, so the count of 1 passed by AuthenticateAndLogin fails with no
            // error entry.
            bool bAuthenticated = false;
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                m_objLogFile.LogInformation(CLASS_NAME + "  --AuthenticateASClient-- In AuthenticateASClient method.");
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return false;
                }
                if (AttemptToAuthenticateCnt <= 4)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    this.closeTCPConnection();
                    // Both timeouts are 120000 ms, so a receive that gets no data for two minutes
                    // throws instead of blocking indefinitely. GetDownloadedString catches that
                    // and marks the request for retry.
                    this.m_tcpClient = new TcpClient(this.m_hostName, this.PortNumber) { ReceiveTimeout = 120000 };
                    sslStream = new SslStream(this.m_tcpClient.GetStream()) { ReadTimeout = 120000 };
                    // The host name is the target host for the handshake and is used to match the
                    // server certificate name. An empty collection means no client certificate is
                    // offered.
                    sslStream.AuthenticateAsClient(this.m_hostName, new X509CertificateCollection(), SslProtocols.Tls12, false);
                    bAuthenticated = true;
                }
            }
            catch (Exception ex)
            {
                if (AttemptToAuthenticateCnt >= 4)
                    m_objLogFile.LogError(this.CLASS_NAME, " AuthenticateASClient ", ex);
            }
            m_objLogFile.LogInformation(CLASS_NAME + "  --AuthenticateASClient-- out AuthenticateASClient method.");
            return bAuthenticated;
        }

        //// Description: Receives the response from the server.
        //// Param name="responseParams" ReceiveResponseParams value.
        //// Returns string value.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string receiveResponse(ReceiveResponseParams responseParams)
        {
            // Sends one command and returns the reply text gathered by GetDownloadedString. It
            // returns null without touching the stream when the process is stopped, a connectivity
            // or download-limit error is pending, or m_bInternetConnection is false. When the
            // request writes to a file, it returns whatever DownloadingString already held.
            string strMethodName = "[ receiveResponse ]";
            try
            {
                if (this.m_bStopProcess)
                {
                    LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return null;
                }
                if ((LastErrorCode == ErrorCode_Messages.INTERNET_NOT_AVAILABLE ||
                 LastErrorCode == ErrorCode_Messages.EXCEEDED_DOWNLOAD_LIMIT_ERROR))
                {
                    return null;
                }
                if (m_bInternetConnection == false)
                {
                    return null;
                }
                // An empty command is the greeting case: nothing is written and only a read
                // follows.
                if (responseParams.command != "")
                {  
                    // The command is sent as UTF-8 bytes only while the socket is connected and
                    // the stream is writable. Otherwise result is set false and null is returned
                    // before any read.
                    if (m_tcpClient.Connected && responseParams.ssl.CanWrite)
                    {
                        byte[] commandBytes = Encoding.UTF8.GetBytes(responseParams.command);
                        if (responseParams.ssl.CanWrite)
                            responseParams.ssl.Write(commandBytes, 0, commandBytes.Length);
                    }
                    else
                    {
                        m_objLogFile.LogDebug("tcp connection is not available so set  responseParams.result  is false.");
                        responseParams.result = false;
                        return null;
                    }
                }
                responseParams.ssl.Flush();
                // chkforOK_MSG tells GetDownloadedString whether to keep reading until a
                // completion line. When it is false, the first read ends the loop.
                if (responseParams.command != "")
                    responseParams.chkforOK_MSG = true;
                else
                    responseParams.chkforOK_MSG = false;
                bool ReadMore = false;
                GetDownloadedString(responseParams, out ReadMore);
            }
            catch (Exception ex)
            {
                // A failure while writing or flushing marks the request failed. The returned text
                // is then whatever DownloadingString held before the call.
                responseParams.result = false;
                m_objLogFile.LogDebug(this.CLASS_NAME, strMethodName, ex);
            }
            return responseParams.DownloadingString;
        }

        //// Description: Checks the internet connection
        //// Returns .
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkInternet()
        {
            // When InternetConnectionCheck reports no connection, polls it up to three times with
            // a 10-second sleep before each check; three failed checks take about 30 seconds. Each
            // pass raises networkStateChanged with 1, and recovery raises it with 0. LastErrorCode
            // stays INTERNET_NOT_AVAILABLE, which makes the read methods return early, and becomes
            // OK only on recovery.
            try
            {
                if (!InternetConnectionCheck())
                {
                    int attempts = 0;
                    int networkState = 1;
                    bool connected = false;
                    while (!connected && attempts < 3)
                    {
                        try
                        {
                            if (networkState == 1)
                                LastErrorCode = ErrorCode_Messages.INTERNET_NOT_AVAILABLE;

                            if (this.networkStateChanged != null)
                                this.networkStateChanged(networkState);
                            Thread.Sleep(10000);
                            if (connected = InternetConnectionCheck())
                            {
                                networkState = 0;
                                if (networkState == 0)
                                    LastErrorCode = ErrorCode_Messages.OK;
                                if (this.networkStateChanged != null)
                                    this.networkStateChanged(networkState);
                                break;
                            }
                            else
                                ++attempts;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, "checkInternet()  loop  ::", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, "checkInternet", ex);
            }
        }

        //// Description: Get the downloaded string.
        //// Param name="param" ReceiveResponseParams value.
        //// Param name="ReadMore" true/false Read more.
        //// Returns.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDownloadedString(ReceiveResponseParams param, out bool ReadMore)
        {
            // Reads the reply to the last command from param.ssl in chunks of up to 1,024,000
            // bytes and decodes each chunk as UTF-8 into stringBuilder. Reading stops when the
            // accumulated text shows a completion or error line, the peer stops sending, or
            // processing is stopped. The text is then appended to param.fileName or placed in
            // param.DownloadingString, and failures are reported through flags on param rather
            // than a return value.
            string strMethodName = "[ GetDownloadedString1 ] ";
            byte[] buffer;
            string replyString = null;
            StreamWriter streamWriter = null;
            int bytesRead = -1;
            ReadMore = false;
            int bufferSize = 0;
            FileInfo fileInfo = null;
            StringBuilder stringBuilder = new StringBuilder();

            try
            {
                InternetConnectionCheck();
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    return;
                }
                if (this.LastErrorCode == ErrorCode_Messages.INTERNET_NOT_AVAILABLE || this.LastErrorCode == ErrorCode_Messages.EXCEEDED_DOWNLOAD_LIMIT_ERROR)
                    return;
                if (m_bInternetConnection == false)
                {
                    return;
                }
                bufferSize = 1024000;
                buffer = new byte[bufferSize];
                // Each pass checks again for cancellation, for pending connectivity or limit
                // errors, and for live connectivity before the blocking Read. A stop request or a
                // lost network is therefore noticed between chunks.
                while (param.ssl.CanRead)
                {
                    if (this.m_bStopProcess)
                    {
                        this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                        break;
                    }
                    if (this.LastErrorCode == ErrorCode_Messages.INTERNET_NOT_AVAILABLE || this.LastErrorCode == ErrorCode_Messages.EXCEEDED_DOWNLOAD_LIMIT_ERROR)
                        break;
                    if (param.ssl.CanRead)
                    {
                        if (!InternetConnectionCheck())
                            break;
                        // Read blocks until data arrives. On a stream created by
                        // AuthenticateASClient, the 120-second ReadTimeout makes a stalled read
                        // throw into the catch below.
                        bytesRead = param.ssl.Read(buffer, 0, bufferSize);
                    }
                    // For the greeting (no command) the loop ends after one read without
                    // appending, so the greeting text is discarded.
                    if (!param.chkforOK_MSG)
                        break;
                    if (bytesRead > 0)
                    {
                        stringBuilder.Append(Encoding.UTF8.GetString(buffer, 0, bytesRead));
                        replyString = stringBuilder.ToString();
                        // The whole accumulated reply is searched, not just the new chunk, so a
                        // marker split across two reads is still found. "$ OK" anywhere ends the
                        // read at once, and the other checks run only when it is absent.
                        if (!replyString.Contains("$ OK"))
                        {
                            // The checks run in order and the first match wins. For example "$
                            // NO[NONEXISTENT] Unknown Mailbox" is matched before the general "$
                            // no" test, so an unknown mailbox ends the read without setting result
                            // false.
                            if (param.command.Equals("$ LIST \"\" \"*\"\r\n") && (replyString.Contains("$ OK LIST completed") || replyString.Contains("OK LIST completed\r\n")))
                                break;
                            if (replyString.Contains("OK Success"))
                                break;
                            else if (replyString.Contains("$ NO[NONEXISTENT] Unknown Mailbox"))
                            {
                                break;
                            }
                            else if (replyString.Contains(" OK LOGIN completed\r\n"))
                                break;
                            else if (replyString.Contains("OK UID SEARCH completed"))
                                break;
                            else if (replyString.Contains(" OK AUTHENTICATE completed\r\n"))
                                break;
                            else if (replyString.Contains(" OK UID FETCH completed\r\n"))
                                break;
                            else if (replyString.Contains("$ BAD Invalid Arguments") || replyString.Contains("$ BAD ") || replyString.ToLower().Contains("$ no"))
                            {
                                // A tagged BAD, or a tagged NO in any letter case, marks the
                                // command failed. The reply is logged and, because result is
                                // false, ends up in DownloadingString rather than the file.
                                m_objLogFile.LogError(this.CLASS_NAME, "GetDownloadedString replyString ::  ", replyString);
                                param.result = false;
                                break;
                            }
                            else if (replyString.Contains("BYE [OVERQUOTA] Account exceeded command or bandwidth limits"))
                            {
                                m_objLogFile.LogError(this.CLASS_NAME, "GetDownloadedString replyString ::  ", replyString);
                                // A quota BYE leaves result true but sets isMailProper false,
                                // which also prevents the file write below.
                                param.isMailProper = false;
                                break;
                            }
                            else if (replyString.Contains("* BYE System Error") || replyString.Contains("NO System Error (Failure)"))
                            {
                                m_objLogFile.LogError(this.CLASS_NAME, "GetDownloadedString replyString ::  ", replyString);
                                // A server system error also sets isForceFullyCloseConnection,
                                // telling the caller to drop the connection.
                                param.isForceFullyCloseConnection = true;
                                param.isMailProper = false;
                                break;
                            }
                            else if (replyString.Contains(" OK Expunge completed.\r\n"))
                            {
                                break;
                            }
                        }
                        else
                            break;
                    }
                    else
                    {
                        // A zero-byte read on a connected socket increments
                        // m_NumberOf_Zero_Bytes_occur, a field that keeps counting across calls.
                        // When it reaches DETECT_BAD_DATA_ATTEMPT_COUNT it is reset and the
                        // current item is marked not proper; until then the loop reads again. A
                        // disconnected socket ends the read.
                        if (m_tcpClient.Connected && bytesRead == 0)
                        {
                            ++m_NumberOf_Zero_Bytes_occur;
                            if (m_NumberOf_Zero_Bytes_occur >= DETECT_BAD_DATA_ATTEMPT_COUNT)
                            {
                                m_NumberOf_Zero_Bytes_occur = 0;
                                m_objLogFile.LogError(CLASS_NAME, strMethodName + "[Mail Skip because of zero bytes read::]", "");
                                param.isMailProper = false;
                                break;
                            }
                        }
                        else
                            break;
                    }
                    Array.Clear(buffer, 0, buffer.Length);
                }
                // Only a proper, successful reply is written to the file. Anything else, including
                // BAD or NO replies, goes to DownloadingString instead.
                if (param.bAppendDataTofile && param.isMailProper && param.result)
                {
                    // Removes the last occurrence of the tagged completion together with the ')'
                    // that closes the FETCH response, so the file keeps just the message data.
                    // Only the first variant found is removed, and any text after it, such as a
                    // trailing CRLF, stays.
                    if (stringBuilder.ToString().Contains(")$ OK Success"))
                        stringBuilder.Remove(stringBuilder.ToString().LastIndexOf(")$ OK Success"), ")$ OK Success".Length);
                    else if (stringBuilder.ToString().Contains(")\r\n$ OK Success"))
                        stringBuilder.Remove(stringBuilder.ToString().LastIndexOf(")\r\n$ OK Success"), ")\r\n$ OK Success".Length);
                    else if (stringBuilder.ToString().Contains(")\r\n$ OK UID FETCH completed"))
                        stringBuilder.Remove(stringBuilder.ToString().LastIndexOf(")\r\n$ OK UID FETCH completed"), ")\r\n$ OK UID FETCH completed".Length);
                    // Every [THROTTLED] marker is stripped, wherever it appears in the text.
                    if (stringBuilder.ToString().Contains("[THROTTLED]"))
                        stringBuilder.Replace("[THROTTLED]", "");
                    // A failure to create the directory is only logged. If the directory is still
                    // missing, the StreamWriter below throws into the outer catch.
                    try
                    {
                        fileInfo = new FileInfo(param.fileName);
                        if (!fileInfo.Directory.Exists)
                            Directory.CreateDirectory(fileInfo.Directory.FullName);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(this.CLASS_NAME, "[ GetDownloadedString1 ] [while creating the directory at temporary]", ex);
                    }
                    // The writer opens in append mode, so repeated writes to the same fileName add
                    // to the file rather than replacing it.
                    streamWriter = new StreamWriter(param.fileName, true);
                    streamWriter.Write(stringBuilder.ToString());
                    streamWriter.Flush();
                    streamWriter.BaseStream.Flush();
                    streamWriter.Close();
                    streamWriter.Dispose();
                    fileInfo = null;
                    streamWriter = null;
                    // Forces a collection when the managed heap estimate exceeds 500 MB (total
                    // bytes divided by 1024 twice). Large replies leave big strings and the
                    // 1,024,000-byte buffer for the collector.
                    if (GC.GetTotalMemory(false) / 1024L / 1024L > 500L)
                        GC.Collect();
                }
                else
                {
                    param.DownloadingString = stringBuilder.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a read timeout, marks the request failed and requests a
                // retry through RetryDownloading. Nothing is written, and DownloadingString keeps
                // its previous value.
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
                buffer = null;
                param.result = false;
                ReadMore = false;
                param.RetryDownloading = true;
            }
            finally
            {
                if (stringBuilder != null)
                    stringBuilder = null;
                buffer = null;
                if (replyString != null)
                    replyString = null;
                if (streamWriter != null)
                    streamWriter = null;
            }
        }

        //// Description: Get the throttle value.
        //// Returns ThrottleValue.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetThrottleValue()
        {
            // Returns the ThrottleValue of the first entry in m_ThrottleValueList whose StartTime
            // to EndTime window, inclusive at both ends, contains the current local time. With no
            // list, an empty list or no matching window it falls back to CalculateThrottleValue(0,
            // 0). An exception yields 0.
            int ThrottleValue = 0;
            bool bFound = false;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " GetThrottleValue In GetThrottleValue Method.");
                if (this.m_ThrottleValueList != null && this.m_ThrottleValueList.Count > 0)
                {
                    foreach (ThrottleEntry throttleValue in this.m_ThrottleValueList)
                    {
                        if (throttleValue.StartTime <= DateTime.Now && DateTime.Now <= throttleValue.EndTime)
                        {
                            ThrottleValue = throttleValue.ThrottleValue;
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                        ThrottleValue = this.CalculateThrottleValue(0L, 0.0f);
                }
                else
                    ThrottleValue = this.CalculateThrottleValue(0L, 0.0f);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, "GetThrottleValue", ex);
            }
            m_objLogFile.LogInformation(CLASS_NAME + " GetThrottleValue Out GetThrottleValue Method.");
            return ThrottleValue;
        }

        /// <summary>
        /// Relays attachment notifications from the mail manipulator to this reader's
        /// eGetAttachment subscribers. Once processing is stopped it drops them and records
        /// USER_CANCELLED; with no subscribers the call does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_objMailManipulator_eGetAttachment(object p_obj)
        {
            if (this.m_bStopProcess)
            {
                this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
            }
            else
            {
                if (this.eGetAttachment == null)
                    return;
                this.eGetAttachment(p_obj);
            }
        }

        /// <summary>
        /// Turns a downloaded EML file into a Mail object and records it under its folder in
        /// m_folderList. The EML is loaded and saved back to the same path before header mapping,
        /// so later steps read the saved file. mailProcessing.m_objMail must be non-null on entry;
        /// the method takes that object as the result and sets the field to null, so the caller
        /// must supply a new one before the next call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TORTEZA.SysMessagingItems.Mail ProcessMail(string emlFileName, string folderName, TORTEZA.SysMessagingItems.MailID mailid, bool raiseEvent, TORTEZA.MailExaminerCommon.AttachFilterOptions filterOption, bool DownloadOnlyHeaders, TORTEZA.MessagingHelper.MailManipulator mailProcessing,out bool IsSuccess,bool IsProperDownloaded, string uid)
        {
            string indexKey = null;
            TORTEZA.SysMessagingItems.Mail mail = null;
            IsSuccess = false;
            try
            {
                m_objLogFile.LogInformation(CLASS_NAME + " ProcessMail In ProcessMail Method.");
                if (this.m_bStopProcess)
                {
                    this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                    IsSuccess = false;
                    return null;
                }
                Chilkat.Email email = new Chilkat.Email();
                email.LoadEml(emlFileName);
                email.SaveEml(emlFileName);
                email.Dispose();
                email = null;

                mailProcessing.m_objMail.m_objMailID = mailid;
                mailProcessing.m_objMail.m_strEMLFilePath = emlFileName;
                mailProcessing.m_objMail.m_objIPMClassType = IPMClassType.IPM_EMAIL;
                mailProcessing.MailHeaderPropertiesMapping(emlFileName, folderName, m_DestinationPath, filterOption);
                mail = mailProcessing.m_objMail;
                mailProcessing.m_objMail = null;
                // The digest is computed from the Mail object after header mapping and stored on
                // it, together with the folder name.
                string MD5 = mailProcessing.GetMD5Value(mail);
                mail.MD5 = MD5;
                mail.m_strFolderPath = folderName;
                MD5 = null;
                indexKey = mailid.GetUniqueID();
                                    
                // A mail is registered only when its folder ID is already cached by
                // generateFolderObject. The folder's MailList is created on first use. A later
                // mail with the same unique ID is ignored, so the first entry's file name,
                // download state and UID are kept.
                if (this.m_folderList.ContainsKey(mailid.m_objFolderID.m_strFolderID))
                {
                    if (this.m_folderList[mailid.m_objFolderID.m_strFolderID].MailList == null)
                        this.m_folderList[mailid.m_objFolderID.m_strFolderID].MailList = new Dictionary<string, MailEntry>();
                    if (!this.m_folderList[mailid.m_objFolderID.m_strFolderID].MailList.ContainsKey(indexKey))
                    {
                        MailEntry mailEntry = new MailEntry();
                        mailEntry.EmlFileName = emlFileName;

                        mailEntry.IsproperDownloaded = IsProperDownloaded;
                        mailEntry.Mail_Uid = uid;
                        this.m_folderList[mailid.m_objFolderID.m_strFolderID].MailList.Add(indexKey, mailEntry);
                        mailEntry = null;
                    }
                }
                // IsSuccess is set only after every step above completes. An exception after
                // mapping can still return a non-null mail with IsSuccess false, so callers test
                // IsSuccess rather than the return value.
                IsSuccess = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, " [ProcessMail] ", ex);
            }
            finally
            {
                if (mailProcessing != null)
                    mailProcessing = null;
                if (indexKey != null)
                    indexKey = null;
            }
            m_objLogFile.LogInformation(CLASS_NAME + " ProcessMail Out ProcessMail Method.");
            return mail;
        }

        // Description: Turns the given modified UTF7 String into a Unicode String.
        // Param name="str" 
        // Returns mailbox name.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FromModifiedUTF7String(string str)
        {
            // Decodes a server mailbox name in IMAP modified UTF-7: text without '&' is returned
            // as is, "&-" becomes '&', and each "&...-" block is base64-decoded as UTF-16
            // big-endian. For example "&AOk-" gives the run "AOk". FromModifiedBase64 pads it to
            // "AOk=" and decodes it to bytes 00 E9, the character é.
            if (!str.Contains("&"))
                return str;
            // When the process is stopped the result is null, so callers get either decoded text
            // or null.
            if (this.m_bStopProcess)
            {
                this.LastErrorCode = ErrorCode_Messages.USER_CANCELLED;
                return null;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(str);
            StringBuilder stringBuilder = new StringBuilder();
            int index = 0;
            while (index < bytes.Length)
            {
                if (bytes[index] != '&')
                {
                    // Bytes outside a block are copied one by one, each byte becoming one char.
                    stringBuilder.Append((char)bytes[index]);
                }
                else
                {
                    // An '&' as the last byte has no block after it, so FormatException is thrown.
                    if (bytes.Length <= ++index)
                        throw new FormatException("incorrect form");
                    if (bytes[index] == '-')
                    {
                        stringBuilder.Append('&');
                    }
                    else
                    {
                        StringBuilder stringBuilder1 = new StringBuilder();
                        // Collects base64 characters up to the closing '-'. The increment at the
                        // end of the outer loop then steps past that '-'. A block with no closing
                        // '-' runs to the end of the input.
                        for (; index < bytes.Length; ++index)
                        {
                            if (bytes[index] == '-')
                                break;
                            stringBuilder1.Append((char)bytes[index]);
                        }
                        stringBuilder.Append(this.FromModifiedUTF7(stringBuilder1.ToString()));
                    }
                }
                ++index;
            }
            return stringBuilder.ToString();
        }

        // Description: Turns the given slightly changed Base64 String back into an array of bytes.
        // Param name="str" 
        // Returns mailbox name.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] FromModifiedBase64(string str)
        {
           // Restores standard base64 by turning ',' back into '/', then pads with '=' to a
           // multiple of four. (4 - length) & 3 gives the pad count: length 3 gives 1, length 6
           // gives 2 because -2 & 3 is 2, and length 8 gives 0. A length one more than a multiple
           // of four gives 3, which valid base64 cannot have, so it throws FormatException.
           str = str.Replace(',', '/');
		    int num = (4 - str.Length) & 3;
		    if (num == 4) return Convert.FromBase64String(str);
		    if (num == 3) throw new FormatException("incorrect form");
		    return Convert.FromBase64String(str + new string('=', num));
        }

        // Description: Turns a String form Modified UTF7 to Unicode String.
        // Param name="str" 
        // Returns mailbox name.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FromModifiedUTF7(string str)
        {
            // The decoded bytes are read as UTF-16 big-endian, two bytes per character, so bytes
            // 00 E9 give é.
            return Encoding.BigEndianUnicode.GetString(this.FromModifiedBase64(str));
        }

        /// <summary>
        /// Lists every mailbox through the given IMAP session, using an empty reference name and
        /// the "*" wildcard, and appends each name to mailBoxList in the order returned. Existing
        /// entries in the list are kept, and a null listing leaves the list unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAllFolders(Chilkat.Imap imap, ref List<string> mailBoxList)
        {
            string mailboxPattern = "*";
            string pattern = "";
            Chilkat.Mailboxes mailboxes = imap.ListMailboxes(pattern, mailboxPattern);
            if (null == mailboxes)
                return;
            for (int index = 0; index < mailboxes.Count; ++index)
            {
                mailBoxList.Add(mailboxes.GetName(index));
                mailboxes.GetMailboxIndex(mailboxes.GetName(index));
            }
        }

    }
}
