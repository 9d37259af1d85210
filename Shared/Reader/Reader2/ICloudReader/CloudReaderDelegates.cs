using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2.ICloudReader;

namespace TORTEZA.Reader.Reader2.ICloudReader
{
    #region delegates/events to/from plugins
    /// <summary>
    /// delegate to failed item downloading events
    /// </summary>
    /// <param name="f_objPOCParam">POCParam</param>
    /// <param name="reason">reason</param>
    public delegate void ItemDownloadError(POCParam f_objPOCParam, string reason);

    /// <summary>
    /// delegate to document found events
    /// </summary>
    /// <param name="p_objDocItem">DocumentItem</param>
    public delegate void DocumentFound(DocumentItem p_objDocItem);

    /// <summary>
    /// delegate document download events
    /// </summary>
    /// <param name="p_tmpDocPath">p_tmpDocPath</param>
    /// <param name="p_UserName">p_UserName</param>
    /// <param name="p_OrigFileName">p_OrigFileName</param>
    public delegate void Documentdownload(string p_tmpDocPath, string p_UserName, string p_OrigFileName);

    /// <summary>
    /// delegate document failure events
    /// </summary>
    /// <param name="p_UserName">p_UserName</param>
    /// <param name="p_DocName">p_DocName</param>
    /// <param name="p_Reason">p_Reason</param>
    public delegate void DocumentFailure(string p_UserName, string p_DocName, string p_Reason);

    /// <summary>
    /// delegate mailbox completion events
    /// </summary>
    /// <param name="p_MailboxComplParams">p_MailboxComplParams</param>
    public delegate void MailboxCompletion(ClsMailboxCompletion p_MailboxComplParams);

    /// <summary>
    /// delegate to set last error code events
    /// </summary>
    /// <param name="p_errorCode">p_errorCode</param>
    public delegate void SetLastErrorCode(int p_errorCode);

    /// <summary>
    /// delegate to calendar entry events
    /// </summary>
    /// <param name="p_objCalendar">p_objCalendar</param>
    /// <param name="p_strCalendarName">p_strCalendarName</param>
    /// <param name="p_Username">p_Username</param>
    public delegate void CalendarEntry(object p_objCalendar, string p_strCalendarName, string p_Username);

    /// <summary>
    /// delegate to contact entry events
    /// </summary>
    /// <param name="p_strFileName">p_strFileName</param>
    /// <param name="p_strUserName">p_strUserName</param>
    /// <param name="p_objContactDataTable">p_objContactDataTable</param>
    public delegate void ContactEntry(string p_strFileName, string p_strUserName, DataTable p_objContactDataTable);

    /// <summary>
    /// delegate network failure events 
    /// </summary>
    /// <param name="p_userName">p_userName</param>
    /// <param name="p_ErrorMess">p_ErrorMess</param>
    public delegate void NetworkFailure(string p_userName, string p_ErrorMess);

    public delegate Dictionary<string, List<string>> GetDownloadedUIDListForFolder(string p_FolderPath);



    #endregion /delegates/events to/from plugins

    /// <summary>
    /// Email,Cloud Reader Classes
    /// </summary>
    public enum ErrorCode_Messages
    {
        Other = 0,
        NetworkNorAvaliable,
        DownloadCompleted,
        NetConnectionDisconnected,
        LoginFailed,
        DownloadingStopExplicitly,
        ThrottleLimitExceeded,
        // the same codes under the names the reader's pieces use
        NoError = Other, OK = Other, Unknown = Other,
        NetworkNotAvaliable = NetworkNorAvaliable, InternetConnectionNotFound = NetworkNorAvaliable, INTERNET_NOT_AVAILABLE = NetworkNorAvaliable,
        NetworkDisconnect = NetworkNorAvaliable, NetWorkBusy = NetworkNorAvaliable, WM_CHANGED_INTERNET_CONNECTION_ERROR = NetworkNorAvaliable,
        DownloadingCompleted = DownloadCompleted, DemoLimitReached = DownloadCompleted, DEMO_MODE_OVER = DownloadCompleted,
        ServerConnectionDisconnected = NetConnectionDisconnected, DownloadingDataFromCloudError = NetConnectionDisconnected,
        LOGINFAILED = LoginFailed, PasswordRetryAttempts = LoginFailed,
        USER_CANCELLED = DownloadingStopExplicitly, WM_CHANGED_LOGO_PRESSED = DownloadingStopExplicitly,
        EXCEEDED_DOWNLOAD_LIMIT_ERROR = ThrottleLimitExceeded
    }
}
