namespace MailBackup.Common
{
    using TORTEZA.Reader.Reader2.ICloudReader;

    /// <summary>
    /// The reader's last error codes (ICloudReader.GetLastErrorCode) as ReadingManager names them
    /// </summary>
    internal enum ErrorCode
    {
        E_INTERNAL = (int)ErrorCode_Messages.Other,
        E_CONNECT = (int)ErrorCode_Messages.NetworkNorAvaliable,
        E_SERVERERROR = (int)ErrorCode_Messages.NetConnectionDisconnected,
        E_WRONG_UNPASS = (int)ErrorCode_Messages.LoginFailed,
        E_USERSTOP = (int)ErrorCode_Messages.DownloadingStopExplicitly,
        E_UNKNOWN = (int)ErrorCode_Messages.Unknown
    }
}
