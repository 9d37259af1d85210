using System;

namespace TORTEZA.SysMessagingItems
{
    #region Recurrence enums
    public enum RecType
    {
        RECURSNONE = 0,
        Daily,
        Weekly,
        MonthEnd,
        Yearly,
        DAILY,
        WEEKLY,
        MONTHLY,
        YEARLY
    }

    public enum RecSubType
    {
        MonthDayOfMonthSpecified = 0,
        MonthEndDay,
        MonthEndWeek,
        YearMonOfYearSpecified
    }

    public enum Weeks
    {
        first = 1,
        second,
        third,
        fourth,
        last
    }

    public enum WeekDays
    {
        Sunday = 0,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        WeekDays,
        WeekEndDays,
        All,
        Weekday,
        Weekend,
        Day
    }
    #endregion

    /// <summary>
    /// Recurrence of an appointment or a task
    /// </summary>
    [Serializable]
    public class Recurrence
    {
        public RecType RecurrencePattern = RecType.RECURSNONE;
        public DateTime RecurrenceStartDate = DateTime.MinValue;
        public DateTime RecurrenceEndDate = DateTime.MinValue;
        public RecurrenceDetail DailyRecurrence = null;
        public RecurrenceDetail WeeklyRecurrence = null;
        public RecurrenceDetail MonthlyRecurrence = null;
        public RecurrenceDetail YearlyRecurrence = null;
    }

    /// <summary>
    /// Details of one recurrence pattern (daily, weekly, monthly, yearly)
    /// </summary>
    [Serializable]
    public class RecurrenceDetail
    {
        public int Interval = 0;
        public int Occurrence = 0;
        public bool EndAfter = false;
        public bool EndBy = false;
        public bool NoEndDate = false;
        public bool RegenerateNewTask = false;
        public bool EveryWeekDay = false;
        public string WeekDays = null;
        public int WeekDaysInNumber = 0;
        public int Week = 0;
        public RecSubType RecSubType = RecSubType.MonthDayOfMonthSpecified;
        public string DayOfMonth = null;
        public string Week_Day = null;
        public int MonthOfYearEnum = 0;
        public Weeks WeekEnum = Weeks.first;
        public WeekDays WeekDaysEnum = SysMessagingItems.WeekDays.Sunday;
    }
}
