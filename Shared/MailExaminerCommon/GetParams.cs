using System;
using System.Collections.Generic;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Attachment filter passed to the reader
    /// </summary>
    [Serializable]
    public class AttachFilterOptions
    {
    }

    /// <summary>
    /// Parameters of the IReader2 Get methods
    /// </summary>
    [Serializable]
    public class GetParams
    {
        public bool IsCalculateMD5;
        public AttachFilterOptions AttachFilter;
        public List<string> SpipMailIDS;
    }

    /// <summary>
    /// Parameters of a cloud reader GetFolderItems
    /// </summary>
    [Serializable]
    public class CloudGetParams : GetParams
    {
        public string FromFilterDate = string.Empty;
        public string ToFilterDate = string.Empty;
        public bool IsUseTimeSloatThrottleList;
        public ThrottleOptions[] ThrottleValueList;
        public bool DownloadOnlyHeaders;
        public bool IsDeleteTheServerMails;
    }
}
