using Logger;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using TORTEZA.Reader.Reader2.ICloudReader;


namespace TORTEZA.WebMailReader
{
    public partial class CloudMailReader : ICloudReaderExtended
    {
        #region Variables
        internal static ExceptionLogger m_objLogFile;
        internal string CLASS_NAME = "CloudMailReader";
        internal bool m_bInternetConnection = true;

        #region Private Variables
        internal Guid m_GUID;

        public static Dictionary<string, string> objFolderName;

        public static System.Configuration.KeyValueConfigurationCollection m_keyValueCollection;
        internal Dictionary<string, ImproperMailInfo> m_InvalidMailList;
        private Dictionary<string, FolderContainEntry> m_folderList;
        private List<ThrottleEntry> m_ThrottleValueList;
        private Dictionary<string, string> m_UidList;
        internal bool m_IsDemo;
        private string m_sUserName = string.Empty;
        private string m_sPassword = string.Empty;
        private string m_hostName = string.Empty;
        private string m_DestinationPath;
        private TcpClient m_tcpClient;
        private MailExaminerCommon.DownloadParams m_downLoadParams;
        private ManualResetEvent m_StopingEvent = null;
        private int m_MaxThreadCount = 5;
        private int m_MaxTriedCount = 3;


        private ManualResetEvent m_ManualResetEvent = null;
        private int m_LastPercentage = 0;
        private int m_ThrottleValue = 0;

        private int m_iLimitReach_MailCount = 0;
        private bool m_bIsApplyThrottling = false;
        private bool isUse_Max_Value = true;

        private bool m_bStopProcess = false;
        private bool m_bPauseProcess = false;
        private bool m_bDemoVersion = false;
        private bool m_bDemoComplete = false;
        private bool m_ResumeProcess = false;
        private SslStream sslGlobalStream = null;
        private bool m_IsOauth2 = true;

        public int m_intThreadCounter = 0;

        //lock
        private static Object m_lockMethod = new Object();
        private static Object m_lockWriteSsl = new Object();
        private static Object m_lockReceiveResponce = new Object();
        private static Object m_lockWriteEML = new Object();

        private ManualResetEvent m_ManualResetTCP = null;

        public static int m_DemoMailCount = 0;

        private int m_NumberOf_Zero_Bytes_occur = 0;

        private List<Thread> m_ThreadList = new List<Thread>();
        private bool isUseOneDayBefore_FromDate = false;
        private int PortNumber;

        private ErrorCode_Messages LastErrorCode;

        private Int32 MAX_PERCENTAGE = 100;
        private Int64 DEFAULT_KBPS = 5 * 1024;
        private float DEFAULT_PERCENT = 100;
        private int RECEIVE_tIMEOUT = 2000;
        private int DETECT_BAD_DATA_ATTEMPT_COUNT = 3;
        private int RETRY_DOWNLOADING_COUNT = 3;
        private bool UidList_Retried = false;

        #endregion
        #endregion
        #region Constructor
        private SysMessagingItems.Mailbox m_objMailbox;

        public CloudMailReader(MailExaminerCommon.CreateCloudParams p_oParams, string p_strkey)
        {
            try
            {
                if (string.IsNullOrEmpty(p_strkey))
                    throw new ArgumentNullException(p_strkey);
                if (!TORTEZA.Reader.Message.CHECK.Equals(p_strkey))
                    throw new Exception();
                if (string.IsNullOrEmpty(p_oParams.HostName))
                    throw new ArgumentNullException(p_oParams.HostName);
                if (string.IsNullOrEmpty(p_oParams.UserName))
                    throw new ArgumentNullException(p_oParams.UserName);
                if (string.IsNullOrEmpty(p_oParams.Password))
                    throw new ArgumentNullException(p_oParams.Password);

                m_folderList = new Dictionary<string, FolderContainEntry>();
                m_InvalidMailList = new Dictionary<string, ImproperMailInfo>();
                m_sUserName = p_oParams.UserName;
                m_sPassword = p_oParams.Password;
                m_hostName = p_oParams.HostName;
                PortNumber = p_oParams.PortNumber;
                m_DestinationPath = p_oParams.m_strDestinationPath;
                m_ManualResetTCP = new ManualResetEvent(false);
                m_IsDemo = p_oParams.m_IsDemoVersion;
                GenerateReaderAndMailboxId();
                DeSerialize(p_oParams.m_strDeSerialiseFilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("--Error", "", ex);
                throw;
            }
        }

        public CloudMailReader(MailExaminerCommon.CreateParam p_oParams, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!TORTEZA.Reader.Message.CHECK.Equals(p_strkey))
                throw new Exception();
            if (string.IsNullOrEmpty(p_oParams.m_strDeSerialiseFilePath))
                throw new ArgumentNullException(p_oParams.m_strDeSerialiseFilePath);

            DeSerialize(p_oParams.m_strDeSerialiseFilePath);
            LastErrorCode = ErrorCode_Messages.DownloadCompleted;
            p_oParams.m_strDestinationPath = m_DestinationPath;
            p_oParams.UserName = m_sUserName;
            m_strDestFolderPath = m_DestinationPath;
            m_strSrcFilePath = m_sUserName;
            m_IsDemo = p_oParams.m_IsDemoVersion;
        }
        #endregion

        #region Methods
        #region Private Methods
        private void GenerateReaderAndMailboxId()
        {
            m_ReaderGuid = Guid.NewGuid();
            if (string.IsNullOrEmpty(m_sUserName))
            {
                return;
            }
            if (m_IsOauth2)
            {
                if (string.IsNullOrEmpty(m_sPassword))
                {
                    return;
                }
            }
            SysMessagingItems.MailboxID mailboxId = new SysMessagingItems.MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            m_objMailbox = new SysMessagingItems.Mailbox(mailboxId, m_sUserName);
        }

        public ArrayList GetSkippedMailList()
        {
            ArrayList skipMails = null;
            ImproperMailInfo objInvalidInfo = null;
            SysMessagingItems.Mail objSkippedMail = null;
            MessagingHelper.MailManipulator objMailManipulator = null;
            if (m_InvalidMailList != null)
            {
                skipMails = new ArrayList();
                foreach (KeyValuePair<string, ImproperMailInfo> pair in m_InvalidMailList)
                {
                    m_objLogFile.LogInformation("Retry downloading :: " + pair.Key);
                    try
                    {
                        objSkippedMail = new SysMessagingItems.Mail();
                        objInvalidInfo = (ImproperMailInfo)pair.Value;
                        if (objInvalidInfo != null && !string.IsNullOrEmpty(objInvalidInfo.UID) && !string.IsNullOrEmpty(objInvalidInfo.FolderName))
                        {
                            ReceiveResponseParams objReceiveResponseParams = null;
                            int retries = 0;
                            while (retries < this.RETRY_DOWNLOADING_COUNT)
                            {
                                if (objReceiveResponseParams != null)
                                {
                                    if (objReceiveResponseParams.result && objReceiveResponseParams.isMailProper)
                                    {
                                        break;
                                    }
                                }
                                retries++;
                            }
                            //if a mail is downloaded successfully when resity
                            if (objReceiveResponseParams != null && objReceiveResponseParams.result && objReceiveResponseParams.isMailProper)
                            {
                                objMailManipulator = new MessagingHelper.MailManipulator();
                                objMailManipulator.eGetAttachment += new MessagingHelper.AttachmentFound1(m_objMailManipulator_eGetAttachment);
                                objMailManipulator.m_objMail = new SysMessagingItems.Mail();

                                string strMailId = null;
                                strMailId = objInvalidInfo.UID + "-1";
                                objMailManipulator.m_objMail.UnRead = false;

                                SysMessagingItems.MailID objMailID = new SysMessagingItems.MailID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, objInvalidInfo.FolderId.m_strFolderID, strMailId);

                                bool IsMailProcessed = false;
                                objSkippedMail = ProcessMail(objInvalidInfo.EMLPath, objInvalidInfo.FolderPath, objMailID, true, null, m_downLoadParams.DownloadOnlyHeaders, objMailManipulator, out IsMailProcessed, objReceiveResponseParams.isMailProper, objInvalidInfo.UID);

                                if (mailFound != null && IsMailProcessed && objSkippedMail != null && !m_bStopProcess && objReceiveResponseParams.isMailProper && objReceiveResponseParams.result)
                                {
                                    m_objLogFile.LogInformation(CLASS_NAME + " ProcessMail Raise mail event.");
                                    mailFound(objSkippedMail);
                                    m_objLogFile.LogInformation(CLASS_NAME + " ProcessMail Out of mail event.");
                                }
                                m_objLogFile.LogInformation("mail downloaded : " + pair.Key);
                                if (skipMails.Contains(objSkippedMail))
                                {
                                    skipMails.Remove(objSkippedMail);
                                }
                            }
                            else //if the mail is not downloaded successfully while resity also add it to skipped mail list and display it in skipped mail list
                            {
                                m_objLogFile.LogInformation("mail skipped : " + pair.Key);
                                SysMessagingItems.MailID objMailID = SysMessagingItems.MailID.GetMailIDObject(pair.Key);
                                objSkippedMail.m_strEMLFilePath = objInvalidInfo.EMLPath;
                                objSkippedMail.m_objMailID = objMailID;
                                objSkippedMail.Subject = objInvalidInfo.Subject;
                                skipMails.Add(objSkippedMail);
                            }
                        }
                        else
                        {
                            m_objLogFile.LogInformation("mail skipedd : " + pair.Key);
                            SysMessagingItems.MailID objMailID = SysMessagingItems.MailID.GetMailIDObject(pair.Key);
                            objSkippedMail.m_strEMLFilePath = objInvalidInfo.EMLPath;
                            objSkippedMail.m_objMailID = objMailID;
                            objSkippedMail.Subject = objInvalidInfo.Subject;
                            skipMails.Add(objSkippedMail);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, "[GetSkippedMailList] ", ex);
                    }
                    objSkippedMail = null;
                    objInvalidInfo = null;
                }
            }
            return skipMails;
        }

        public int GetLastErrorCode(out string ErrorMsg)
        {
            ErrorMsg = null;
            int code = 0;
            try
            {
                switch (LastErrorCode)
                {
                    case ErrorCode_Messages.DownloadCompleted:
                        ErrorMsg = " Download completed successfully.";
                        code = (int)ErrorCode_Messages.DownloadCompleted;
                        break;
                    case ErrorCode_Messages.PasswordRetryAttempts:
                        ErrorMsg = " Incorrect password or Username entered. Please try again.";
                        code = (int)ErrorCode_Messages.PasswordRetryAttempts;
                        break;
                    case ErrorCode_Messages.ServerConnectionDisconnected:
                        ErrorMsg = " Server connection disconnected.";
                        code = (int)ErrorCode_Messages.ServerConnectionDisconnected;
                        break;
                    case ErrorCode_Messages.NetworkNotAvaliable:
                        ErrorMsg = " Network not available.";
                        code = (int)ErrorCode_Messages.NetworkNotAvaliable;
                        break;
                    case ErrorCode_Messages.DownloadingStopExplicitly:
                        ErrorMsg = " Downloading stopped forcefully.";
                        code = (int)ErrorCode_Messages.DownloadingStopExplicitly;
                        break;
                    case ErrorCode_Messages.Unknown:
                        ErrorMsg = " Unknown error.";
                        code = (int)ErrorCode_Messages.Unknown;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "[GetLastErrorCode] ", ex);
            }
            return code;
        }
        #region Resume

        public bool Resume()
        {
            string strMethodName = "[ Resume ] ";
            SslStream sslStream = null;
            int fixValue = 0;
            int tempValue = 0;
            bool isDisconnected = false;
            bool returnValue = true;
            bool isInternetConnectionObtained = true;
            LastErrorCode = ErrorCode_Messages.Unknown;
            try
            {
                m_ResumeProcess = true;
                m_objLogFile.LogInformation(CLASS_NAME + " " + strMethodName + " In Resume Method.");
                ReadConfigValue();
                //Check whether user has cancelled the process or has stopped downloading explicitly
                if (m_bStopProcess)
                {
                    m_objLogFile.LogInformation(strMethodName + " ::::Error Set as : :: DownloadingStopExplicitly");
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                    return false;
                }

                //To check whether internet is connected
                if (InternetConnectionCheck() == false)
                {
                    m_objLogFile.LogInformation(strMethodName + " ::::Error Set as : :: NetworkNotAvaliable");
                    LastErrorCode = ErrorCode_Messages.NetworkNotAvaliable;
                    isInternetConnectionObtained = false;
                    return false;
                }

                //If item count is zero then downloading should start from start
                if (m_folderList == null || (m_folderList.Count == 0))
                {
                    return StartDownloadingMails(m_downLoadParams);
                }
                else
                {
                    //Login and authenticate user
                    if (AuthenticateAndLogin(ref sslStream) == true)
                    {
                        //Check whether user has cancelled the process
                        if (m_bStopProcess)
                        {
                            LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                            return false;
                        }

                        if (m_folderList == null || m_folderList.Keys.Count == 0)
                        {
                            return false;
                        }

                        tempValue = m_LastPercentage;
                        if (m_LastPercentage > 0)
                            fixValue = (MAX_PERCENTAGE - m_LastPercentage) / m_folderList.Count;
                        else
                            fixValue = (MAX_PERCENTAGE) / m_folderList.Count;


                        foreach (var folderEntry in m_folderList.Values)
                        {
                            #region Pause and stop Condition
                            if (m_bStopProcess)
                            {
                                while (m_intThreadCounter > 0)
                                    m_ManualResetEvent.WaitOne();

                                LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                                break;
                            }
                            #endregion

                            #region TCP Connection Check
                            if (m_tcpClient.Connected == false)
                            {
                                m_objLogFile.LogInformation(CLASS_NAME + " " + strMethodName + " Disconnected while downloading folder " + folderEntry.DownloadFolderName);
                                isDisconnected = true;
                                break;
                            }
                            #endregion

                            #region Downloading mail count Check * For Demo version

                            if (m_IsDemo)
                                if (m_DemoMailCount >= 100)
                                {
                                    break;
                                }

                            #endregion

                            if (folderEntry.LastDownloadedUID == "COMPLETED")
                            {
                                continue;
                            }
                            else
                            {
                                RETRY_Connection(ref sslStream);
                                DownloadFolderMails(folderEntry.DownloadFolderName, sslStream, folderEntry.foder.m_objFolderID, true, folderEntry.LastDownloadedUID, folderEntry.foder.m_folderPath);
                            }

                            tempValue += fixValue;
                            m_LastPercentage = tempValue;
                            if (MailboxDownloadingCompletionPercentageUpdate != null)
                                MailboxDownloadingCompletionPercentageUpdate(tempValue);
                        }

                        if (m_downLoadParams.IsDeleteTheServerMails && !isDisconnected)
                        {
                            DeleteDownloadedMails(sslStream);
                        }
                    }
                    else
                    {
                        //if not able to login user will exit
                        if (LastErrorCode == ErrorCode_Messages.PasswordRetryAttempts)
                        {
                            if (m_bPauseProcess)
                            {
                                m_StopingEvent.Set();
                                m_StopingEvent.Reset();
                            }
                            return false;
                        }
                        else
                        {
                            isInternetConnectionObtained = false;
                            return checkForConnection(ref m_tcpClient, ref sslStream, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
                isDisconnected = true;
            }
            finally
            {
                strMethodName = null;
                if (!(m_tcpClient != null && m_tcpClient.Connected && sslStream != null && sslStream.CanRead && sslStream.CanWrite))
                {
                    m_objLogFile.LogInformation("Disconnected set to true");
                    isDisconnected = true;
                }
                if ((LastErrorCode != ErrorCode_Messages.PasswordRetryAttempts && LastErrorCode != ErrorCode_Messages.DownloadCompleted) && isInternetConnectionObtained)
                {
                    //Check whether user has cancelled the process or has stopped downloading explicitly
                    if (m_bStopProcess)
                    {
                        LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                    }

                    //To check whether internet is connected
                    if (m_bStopProcess == false && isDisconnected)
                        returnValue = checkForConnection(ref m_tcpClient, ref sslStream, false);
                    else
                    {
                        if (!m_bStopProcess)
                        {
                            if (LastErrorCode == ErrorCode_Messages.Unknown)
                            {
                                m_objLogFile.LogInformation("Method ::" + strMethodName + " :::: Error Set as : :: DownloadCompleted");
                                LastErrorCode = ErrorCode_Messages.DownloadCompleted;
                            }
                        }
                        else
                        {
                            m_objLogFile.LogInformation("Method ::" + strMethodName + " ::::Error Set as : :: DownloadingStopExplicitly");
                            LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;
                        }
                    }
                }
                if (m_tcpClient != null)
                {
                    logout(sslStream,1);

                    if (sslStream != null)
                    {
                        sslStream.Close();
                        sslStream.Dispose();
                        sslStream = null;
                    }

                    closeTCPConnection();
                }

                if (m_bPauseProcess)
                {
                    m_StopingEvent.Set();
                    m_StopingEvent.Reset();    
                }

                if (LastErrorCode == ErrorCode_Messages.Unknown)
                {
                    m_objLogFile.LogInformation("Method ::" + strMethodName + " :::: Error Set as : :: DownloadCompleted");
                    LastErrorCode = ErrorCode_Messages.DownloadCompleted;
                }
            }

            m_objLogFile.LogInformation(CLASS_NAME + " " + strMethodName + " Out Resume Method.");
            return returnValue;
        }
        #endregion

        #region LOGOUT

        public void LOGOUT()
        {

            try
            {
                if (m_bPauseProcess)
                {
                    m_bPauseProcess = false;
                   
                }

                if (m_IsDemo && m_DemoMailCount >= 100 && LastErrorCode == ErrorCode_Messages.DownloadCompleted)
                    LastErrorCode = ErrorCode_Messages.DownloadCompleted;
                else if (LastErrorCode != ErrorCode_Messages.DownloadCompleted)
                    LastErrorCode = ErrorCode_Messages.DownloadingStopExplicitly;

                if (sslGlobalStream != null)
                {
                    sslGlobalStream.Close();
                    sslGlobalStream.Dispose();
                    sslGlobalStream = null;
                }

                closeTCPConnection();
            }
            catch (Exception)
            {
                m_objLogFile.LogInformation(CLASS_NAME + " [LOGOUT] Out Resume Method.");
            }
            finally
            {
                try
                {
                    if (LastErrorCode == ErrorCode_Messages.DownloadCompleted)
                    {
                        if (m_IsDemo && m_DemoMailCount >= 100)
                            m_DemoMailCount = 0;
                        m_folderList.Clear();
                        m_folderList = null;
                        m_UidList = null;
                        m_InvalidMailList.Clear();
                        m_InvalidMailList = null;
                    }
                }
                catch { }
            }
        }
        #endregion

        #region logout

        private void logout(SslStream sslStream, int attemptToLogoutCnt)
        {
            string strMethodName = "[ logout ] ";
            ReceiveResponseParams objReceiveParams = null;
            try
            {
                objReceiveParams = new ReceiveResponseParams();
                objReceiveParams.command = "$ LOGOUT\r\n";
                objReceiveParams.ssl = sslStream;
                objReceiveParams.bAppendDataTofile = false;
                if (!objReceiveParams.result)
                {
                    if (attemptToLogoutCnt <= 3)
                    {
                        logout(sslStream, attemptToLogoutCnt = attemptToLogoutCnt + 1);
                    }                
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
            }
            strMethodName = null;
        }
        #endregion

        #endregion
        #endregion
    }
}
