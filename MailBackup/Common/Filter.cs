namespace MailBackup.Common
{
    using System;
    using System.Data;

    /// <summary>
    /// The backup options chosen for one run
    /// </summary>
    internal class Filter
    {
        internal bool f_bisEmailSelect;
        internal bool f_bisCalendarSelect;
        internal bool f_bisContactSelect;
        internal bool f_bisDocSelect;
        internal bool f_bisRBEML;
        internal bool f_bisRBMSG;
        internal bool f_bisRBPST;
        internal bool f_bisRBMBOX;
        internal bool f_bIsDeleteAfterDownload;
        internal DataTable f_DTThrottleVal;
        internal string f_strDestPath;
        internal DateTime f_DtFromDate;
        internal DateTime f_DtToDate;
    }
}
