namespace MailBackup.Common
{
    using System;

    /// <summary>
    /// One backup record (a row of the History table)
    /// </summary>
    internal class History
    {
        internal string UserName;
        internal string DestinationPath;
        internal DateTime DateTime;
        internal int Percentage;
        internal int EmailCount;
        internal int CalendarCount;
        internal int ContactCount;
        internal int DocumentCount;
        internal int ExportType;
        internal string LastCalendarID;
        internal string LastContactID;
        internal string LastDocumentID;
        internal bool IsEmailSelect;
        internal bool IsCalendarSelect;
        internal bool IsContactSelect;
        internal bool IsDocumentSelect;
        internal float IncrementVal;
        internal bool IsDeleteAfterDownload;

        /// <summary>
        /// The items of every kind backed up so far
        /// </summary>
        internal int TotalCount
        {
            get { return EmailCount + CalendarCount + ContactCount + DocumentCount; }
        }
    }
}
