using System;
using TORTEZA.Writer;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Kind of scan a reader runs
    /// </summary>
    public enum ScanType
    {
        MailSystemScan,
        SCAN,
        ComboScan
    }

    /// <summary>
    /// Item kinds the reader looks for
    /// </summary>
    [Serializable]
    public class CheckItemType
    {
        public bool bChkAll = false;
        public bool bCkhMail = false;
    }

    /// <summary>
    /// Parameters of IReader.Scan
    /// </summary>
    [Serializable]
    public class ScanParams
    {
        public ScanType m_objScanType = ScanType.MailSystemScan;
        public Mode m_objMode;
        public int m_iNumOfThreadsInPool;
        public CheckItemType m_ObjScanObjectList;
    }

    /// <summary>
    /// Parameters of a cloud reader download
    /// </summary>
    [Serializable]
    public class DownloadParams : ScanParams
    {
        public bool DownloadOnlyHeaders;
        public bool IsDownloadAll_MAIL;
        public bool IsDeleteTheServerMails;
        public string FromFilterDate = string.Empty;
        public string ToFilterDate = string.Empty;
        public bool IsUseTimeSloatThrottleList;
        public ThrottleOptions[] ThrottleValueList;
        public long Throttlingkbps;
        public float ThrottlingPercentage;
        public bool IsIncludeFolders;
        public System.Collections.Generic.List<string> IncludeFoldrList;
    }

    /// <summary>
    /// Throttling of one time slot
    /// </summary>
    [Serializable]
    public class ThrottleOptions
    {
        public DateTime StartTime;
        public DateTime EndTime;
        public long Throttlingkbps;
        public float ThrottlingPercentage;
    }
}
