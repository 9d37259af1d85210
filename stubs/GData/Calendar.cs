// Stands in for Google.GData.Calendar (Google's calendar feeds): calendars and events answered by GDataStore.
namespace Google.GData.Calendar
{
    using System;
    using System.Collections.Generic;
    using Google.GData.Client;
    using Google.GData.Extensions;

    public class CalendarService : Service
    {
        public CalendarService(string p_strApplicationName) : base(p_strApplicationName)
        {
        }

        /// <summary>All the user's calendars.</summary>
        public CalendarFeed Query(CalendarQuery p_objQuery)
        {
            CalendarFeed l_objFeed = new CalendarFeed();
            l_objFeed.Entries.AddRange(GDataStore.ReadCalendars(m_strUserName));
            return l_objFeed;
        }

        /// <summary>The events of the calendar named in ".../feeds/&lt;calendar&gt;/private/full".</summary>
        public EventFeed Query(EventQuery p_objQuery)
        {
            string l_strUri = p_objQuery.Uri.OriginalString;
            l_strUri = l_strUri.Substring(0, l_strUri.LastIndexOf("/private/"));
            EventFeed l_objFeed = new EventFeed();
            l_objFeed.Entries.AddRange(GDataStore.ReadEvents(m_strUserName, Uri.UnescapeDataString(l_strUri.Substring(l_strUri.LastIndexOf('/') + 1))));
            return l_objFeed;
        }
    }

    public class CalendarQuery : FeedQuery
    {
    }

    public class EventQuery : FeedQuery
    {
        public EventQuery()
        {
        }

        public EventQuery(string p_strUri) : base(p_strUri)
        {
        }
    }

    public class CalendarFeed : AtomFeed
    {
    }

    public class EventFeed : AtomFeed
    {
    }

    public class CalendarEntry : AtomEntry
    {
    }

    public class EventEntry : AtomEntry
    {
        public List<When> Times { get; } = new List<When>();
        public Recurrence Recurrence { get; set; }
        public SimpleElement EventVisibility { get; } = new SimpleElement();
        public List<Reminder> Reminders { get; } = new List<Reminder>();
        public List<Who> Participants { get; } = new List<Who>();
        public List<Where> Locations { get; } = new List<Where>();
    }
}
