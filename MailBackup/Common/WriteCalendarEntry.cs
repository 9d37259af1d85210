namespace MailBackup.Common
{
    using DDay.iCal;

    /// <summary>
    /// A calendar to be written as ICS or into the PST
    /// </summary>
    internal class WriteCalendarEntry
    {
        internal string m_strFileName;
        internal string m_strDestinationPath;
        internal iCalendar m_objCalenderEntry;
        internal bool m_IsPst;

        internal WriteCalendarEntry(string p_strFileName, string p_strDestinationPath, iCalendar p_objCalenderEntry, bool p_IsPst)
        {
            m_strFileName = p_strFileName;
            m_strDestinationPath = p_strDestinationPath;
            m_objCalenderEntry = p_objCalenderEntry;
            m_IsPst = p_IsPst;
        }
    }
}
