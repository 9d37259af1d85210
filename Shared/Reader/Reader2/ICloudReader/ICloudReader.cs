using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2.ICloudReader;
using System.Collections;


namespace TORTEZA.Reader.Reader2.ICloudReader
{
    /// <summary>
    /// Provides access to Email,Cloud resource.Inherits from the <see cref="IReader2" /> interface. 
    /// </summary>
    public interface ICloudReader : IReader2, TORTEZA.Reader.IReader
    {
        /// <summary>
        /// event DocumentFound
        /// </summary>
        event DocumentFound eventDocumentFound;

        /// <summary>
        /// event Documentdownload
        /// </summary>
        event Documentdownload eveDocumentdownload;

        /// <summary>
        /// event DocumentFailure
        /// </summary>
        event DocumentFailure eventDocumentFailure;

        /// <summary>
        /// event MailboxCompletion
        /// </summary>
        event MailboxCompletion eventMailboxCompletion;

        /// <summary>
        /// event ItemDownloadError
        /// </summary>
        event ItemDownloadError eventItemDownloadError;

        /// <summary>
        /// event SetLastErrorCode
        /// </summary>
        event SetLastErrorCode eveSetLastErrorCode;//For  GetLastErrorCode

        /// <summary>
        /// event CalendarEntry
        /// </summary>
        event CalendarEntry eveCalendarEntry;

        /// <summary>
        /// event ContactEntry
        /// </summary>
        event ContactEntry eveContactEntry;

        /// <summary>
        /// event NetworkFailure
        /// </summary>
        event NetworkFailure eveNetworkFailure;

        /// <summary>
        /// to start downloading mails
        /// </summary>
        /// <param name="p_oDownloadParams">p_oDownloadParams</param>
        /// <returns>returns status</returns>
        bool StartDownloadingMails(DownloadParams p_oDownloadParams);

        /// <summary>
        /// to get Mail
        /// </summary>
        /// <param name="p_oDownloadParams">p_oDownloadParams</param>
        /// <param name="MailId">MailId</param>
        /// <returns>Mail</returns>
        Mail GetMail(DownloadParams p_oDownloadParams, string MailId);

        /// <summary>
        /// to resume
        /// </summary>
        /// <returns>returns status</returns>
        bool Resume();

        /// <summary>
        /// to get the reader specific error code
        /// </summary>
        /// <param name="ErrorMsg">ErrorMsg</param>
        /// <returns>returns enum error code</returns>
        int GetLastErrorCode(out string ErrorMsg);

        /// <summary>
        /// to delete the mails which are downloaded from server
        /// </summary>
        void DeleteServerMails();

        /// <summary>
        /// to stop processing
        /// </summary>
        /// <param name="p_StopProcessParams">p_StopProcessParams</param>
        /// <returns>returns status</returns>
        bool StopProcess(ClsStopProcessParams p_StopProcessParams);

        /// <summary>
        /// to reset
        /// </summary>
        /// <param name="p_StopProcessParams">p_StopProcessParams</param>
        void Reset(ClsStopProcessParams p_StopProcessParams);

        /// <summary>
        /// to getskipped mail list
        /// </summary>
        /// <returns>returns ArrayList</returns>
        ArrayList GetSkippedMailList();

        /// <summary>
        /// to set the logout status
        /// </summary>
        void LOGOUT();

        /// <summary>
        /// to set the demo download count
        /// </summary>
        /// <param name="p_Count">p_Count</param>
        void SetDemoDownloadCount(int p_Count);
    }


}
