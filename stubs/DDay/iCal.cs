// Stands in for DDay.iCal (iCalendar library): the calendar, event and alarm members ReadingManager sets, and a serializer
// writing RFC 5545 text (CRLF line ends, no line folding).
namespace DDay.iCal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public class iCalendar
    {
        internal List<Event> m_lstEvents = new List<Event>();

        public T Create<T>() where T : Event, new()
        {
            T l_objEvent = new T();
            m_lstEvents.Add(l_objEvent);
            return l_objEvent;
        }
    }

    public class Event
    {
        internal string m_strUid = Guid.NewGuid().ToString();

        public iCalDateTime Start { get; set; }
        public iCalDateTime End { get; set; }
        public bool IsAllDay { get; set; }
        public List<RecurrencePattern> RecurrenceRules { get; } = new List<RecurrencePattern>();
        public string Class { get; set; }
        public List<Alarm> Alarms { get; } = new List<Alarm>();
        public Organizer Organizer { get; set; }
        public List<Attendee> Attendees { get; } = new List<Attendee>();
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
    }

    public class iCalDateTime
    {
        internal DateTime m_dtValue;
        internal bool m_bHasTime;
        internal bool m_bUtc;

        public string TZID { get; set; }

        public iCalDateTime(DateTime p_dtValue)
        {
            m_dtValue = p_dtValue;
            m_bHasTime = true;
            m_bUtc = p_dtValue.Kind == DateTimeKind.Utc;
        }

        /// <summary>An iCalendar DATE-TIME value: yyyyMMddTHHmmss, Z for UTC.</summary>
        public iCalDateTime(string p_strValue)
            : this(DateTime.ParseExact(p_strValue.TrimEnd('Z'), "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture))
        {
            m_bUtc = p_strValue.EndsWith("Z");
        }

        public iCalDateTime(int p_iYear, int p_iMonth, int p_iDay)
        {
            m_dtValue = new DateTime(p_iYear, p_iMonth, p_iDay);
        }
    }

    public class RecurrencePattern
    {
        private string m_strRule;

        /// <summary>Takes an RRULE value, or iCalendar lines holding an RRULE line.</summary>
        public RecurrencePattern(string p_strValue)
        {
            m_strRule = p_strValue;
            int l_iIndex = p_strValue.IndexOf("RRULE:");
            if (l_iIndex >= 0)
            {
                m_strRule = p_strValue.Substring(l_iIndex + 6).Split('\r', '\n')[0];
            }
            m_strRule = m_strRule.Trim();
            if (!m_strRule.Contains("FREQ="))
            {
                throw new ArgumentException("No FREQ in recurrence rule: " + p_strValue);
            }
        }

        public DateTime Until
        {
            set { m_strRule = Regex.Replace(m_strRule, ";?UNTIL=[^;]*", "") + ";UNTIL=" + value.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture); }
        }

        public override string ToString()
        {
            return m_strRule;
        }
    }

    public enum AlarmAction { Audio, Display, Email }

    public class Alarm
    {
        public AlarmAction Action { get; set; }
        public Trigger Trigger { get; set; }
    }

    public class Trigger
    {
        internal TimeSpan m_objDuration;

        public Trigger(TimeSpan p_objDuration)
        {
            m_objDuration = p_objDuration;
        }
    }

    public class Organizer
    {
        internal Uri m_objValue;

        public string CommonName { get; set; }
        public Uri SentBy { get; set; }

        public Organizer(string p_strValue)
        {
            m_objValue = new Uri(p_strValue);
        }
    }

    public class Attendee
    {
        internal Uri m_objValue;

        public Attendee(Uri p_objValue)
        {
            m_objValue = p_objValue;
        }
    }
}

namespace DDay.iCal.Serialization.iCalendar
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using DDay.iCal;

    public class iCalendarSerializer
    {
        public void Serialize(global::DDay.iCal.iCalendar p_objCalendar, string p_strFileName)
        {
            StringBuilder l_objText = new StringBuilder();
            l_objText.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//ddaysoftware.com//NONSGML DDay.iCal 1.0//EN\r\n");
            foreach (Event l_objEvent in p_objCalendar.m_lstEvents)
            {
                l_objText.Append("BEGIN:VEVENT\r\n");
                l_objText.Append("UID:" + l_objEvent.m_strUid + "\r\n");
                l_objText.Append("DTSTAMP:" + DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) + "\r\n");
                AppendDate(l_objText, "DTSTART", l_objEvent.Start, l_objEvent.IsAllDay);
                AppendDate(l_objText, "DTEND", l_objEvent.End, l_objEvent.IsAllDay);
                foreach (RecurrencePattern l_objRule in l_objEvent.RecurrenceRules)
                {
                    l_objText.Append("RRULE:" + l_objRule + "\r\n");
                }
                AppendText(l_objText, "CLASS", l_objEvent.Class);
                AppendText(l_objText, "SUMMARY", l_objEvent.Summary);
                AppendText(l_objText, "DESCRIPTION", l_objEvent.Description);
                AppendText(l_objText, "LOCATION", l_objEvent.Location);
                if (l_objEvent.Organizer != null)
                {
                    l_objText.Append("ORGANIZER" + (l_objEvent.Organizer.CommonName != null ? ";CN=\"" + l_objEvent.Organizer.CommonName + "\"" : "")
                        + (l_objEvent.Organizer.SentBy != null ? ";SENT-BY=\"" + l_objEvent.Organizer.SentBy + "\"" : "") + ":" + l_objEvent.Organizer.m_objValue + "\r\n");
                }
                foreach (Attendee l_objAttendee in l_objEvent.Attendees)
                {
                    l_objText.Append("ATTENDEE:" + l_objAttendee.m_objValue + "\r\n");
                }
                foreach (Alarm l_objAlarm in l_objEvent.Alarms)
                {
                    l_objText.Append("BEGIN:VALARM\r\nACTION:" + l_objAlarm.Action.ToString().ToUpperInvariant() + "\r\n");
                    l_objText.Append("TRIGGER:" + Duration(l_objAlarm.Trigger != null ? l_objAlarm.Trigger.m_objDuration : TimeSpan.Zero) + "\r\n");
                    if (l_objAlarm.Action != AlarmAction.Audio)
                    {
                        AppendText(l_objText, "DESCRIPTION", l_objEvent.Summary ?? "Reminder");
                    }
                    l_objText.Append("END:VALARM\r\n");
                }
                l_objText.Append("END:VEVENT\r\n");
            }
            l_objText.Append("END:VCALENDAR\r\n");
            File.WriteAllText(p_strFileName, l_objText.ToString(), new UTF8Encoding(false));
        }

        private static void AppendDate(StringBuilder p_objText, string p_strName, iCalDateTime p_objDate, bool p_bAllDay)
        {
            if (p_objDate == null)
            {
                return;
            }
            if (p_bAllDay || !p_objDate.m_bHasTime)
            {
                p_objText.Append(p_strName + ";VALUE=DATE:" + p_objDate.m_dtValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "\r\n");
            }
            else
            {
                p_objText.Append(p_strName + (p_objDate.TZID != null ? ";TZID=" + p_objDate.TZID : "") + ":"
                    + p_objDate.m_dtValue.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + (p_objDate.m_bUtc && p_objDate.TZID == null ? "Z" : "") + "\r\n");
            }
        }

        /// <summary>A TEXT property, escaped as RFC 5545 says.</summary>
        private static void AppendText(StringBuilder p_objText, string p_strName, string p_strValue)
        {
            if (!string.IsNullOrEmpty(p_strValue))
            {
                p_objText.Append(p_strName + ":" + p_strValue.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n") + "\r\n");
            }
        }

        /// <summary>An RFC 5545 DURATION, e.g. -PT10M, -P1D.</summary>
        private static string Duration(TimeSpan p_objSpan)
        {
            string l_strValue = p_objSpan < TimeSpan.Zero ? "-P" : "P";
            p_objSpan = p_objSpan.Duration();
            if (p_objSpan.Days > 0)
            {
                l_strValue += p_objSpan.Days + "D";
            }
            if (p_objSpan.Days == 0 || p_objSpan.Hours + p_objSpan.Minutes + p_objSpan.Seconds > 0)
            {
                l_strValue += "T" + (p_objSpan.Hours > 0 ? p_objSpan.Hours + "H" : "") + (p_objSpan.Minutes > 0 ? p_objSpan.Minutes + "M" : "")
                    + (p_objSpan.Seconds > 0 || p_objSpan.Hours + p_objSpan.Minutes == 0 ? p_objSpan.Seconds + "S" : "");
            }
            return l_strValue;
        }
    }
}
