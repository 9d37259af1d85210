using System;
using System.Collections.Generic;
using System.Net.Security;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.WebMailReader
{
    #region Flags
    /// <summary>
    /// Seen state of a mail on the server
    /// </summary>
    public enum Flags
    {
        Read,
        Unread
    }
    #endregion

    #region imapChilkatCommon
    /// <summary>
    /// The Chilkat IMAP session shared by the reader's folder downloads
    /// </summary>
    internal static class imapChilkatCommon
    {
        internal static Chilkat.Imap imap;
    }
    #endregion

    #region ReceiveResponseParams
    /// <summary>
    /// One IMAP command sent over the SslStream and what came back
    /// </summary>
    internal class ReceiveResponseParams
    {
        public string command;
        public SslStream ssl;
        public bool bAppendDataTofile;
        public string fileName;
        public string f_uid;
        public bool chkforOK_MSG;
        public string DownloadingString;
        public bool result = true;
        public bool isMailProper = true;
        public bool isForceFullyCloseConnection;
        public bool RetryDownloading;
    }
    #endregion

    #region ThreadData
    /// <summary>
    /// A chunk of UIDs handed to a download thread
    /// </summary>
    internal class ThreadData
    {
        public ReceiveResponseParams _Params;
        public FolderID folderId;
        public string folderName;
        public string folderPath;
        public Dictionary<string, string> mailIDDictionary;
        public string destinationPath;
        public DownloadParams downLoadParams;
        public bool ResumeDownload;
    }
    #endregion

    #region Serialised state
    /// <summary>
    /// A folder chosen for download and how far its download got
    /// </summary>
    [Serializable]
    internal class FolderContainEntry
    {
        public Folder foder;
        public string DownloadFolderName;
        public string LastDownloadedUID;
        public Dictionary<string, MailEntry> MailList;
        public List<string> SkippedUids = new List<string>();
    }

    /// <summary>
    /// A downloaded mail
    /// </summary>
    [Serializable]
    internal class MailEntry
    {
        public string EmlFileName;
        public bool IsproperDownloaded;
        public string Mail_Uid;
    }

    /// <summary>
    /// A mail whose download failed, kept for retry
    /// </summary>
    [Serializable]
    internal class ImproperMailInfo
    {
        public string UID;
        public string FolderName;
        public FolderID FolderId;
        public string FolderPath;
        public string EMLPath;
        public string Subject;
        public bool Unread;
    }
    #endregion

    #region ThrottleEntry
    /// <summary>
    /// Throttle value of one time slot
    /// </summary>
    internal class ThrottleEntry
    {
        public DateTime StartTime;
        public DateTime EndTime;
        public int ThrottleValue;
    }
    #endregion
}
