/*
 * Lists of fixed values used across the backup application: what kind of item is downloaded, the
 * connection state, the export file format, which product build is running, which reader component
 * is used, and which view is shown.
 */
namespace MailBackup.Common
{
    public enum DOWNLOAD_TYPE
    {
        NONE = 0,
        EMAIL = 1,
        CALENDER = 2,
        CONTACT = 3,
        DOCUMENT = 4
    }

    internal enum DownloadStatus
    {
        Connected = 0,
        Paused = 1,
        Disconnected = 2
    }

    public enum ExportType
    {
        EML = 0,
        MSG = 1,
        PST = 2,
        MBOX = 3
    }

    internal enum Product
    {
        GmailBackup = 0,
        /// <summary>
        /// GoogleBackup has the same value as GmailBackup, so a comparison with either name matches
        /// the other.
        /// </summary>
        GoogleBackup = GmailBackup,
        SingleUserGoogleApps = 1,
        YahooBackup = 2,
        HotMailBackup = 3,
        AolBackup = 4
    }

    public enum ReaderDLLNames
    {
        oauthWebMailReader = 0,
        WebMailReader = 1
    }

    public enum ViewNames
    {
        SysFrmLoginInfo = 0,
        SysFrmBackupOption = 1,
        SysFrmThrottlingOption = 2,
        SysFrmBackupHistory = 3,
        SysFrmBackupProgress = 4,
        SysFrmAboutUs = 5
    }
}
