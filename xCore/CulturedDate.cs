/*
 * Wraps a DateTime together with a chosen calendar, Gregorian or Hebrew, so that its parts, month
 * lengths and arithmetic are read in that calendar rather than the Gregorian one DateTime itself
 * exposes. Each constructor turns the calendar type into a Calendar instance and keeps it beside
 * the stored instant, and the accessors and Add methods route through that instance. The
 * start-of-day, start-of-month and start-of-year helpers and their end counterparts rebuild a
 * DateTime from calendar-relative parts and return a new value, leaving the original unchanged.
 * Comparison and equality look only at the stored instant.
 */
using System;
using System.Globalization;

namespace xCore
{
    public struct CulturedDate
    {
        private readonly DateTime DateValue;
        public readonly CalendarType CalendarType;
        /// <summary>
        /// Calendar instance chosen from CalendarType; the field reads and Add methods below go
        /// through it.
        /// </summary>
        private readonly Calendar Calendar;

        public CulturedDate(DateTime value, CalendarType calendarType)
        {
            DateValue = value;
            CalendarType = calendarType;
            this.Calendar = GetCalendar(calendarType);
        }
        /// <summary>
        /// Year, month and day are positions in the chosen calendar, so under Hebrew they are
        /// Hebrew year and month numbers; DateTime converts them to its internal instant.
        /// </summary>
        public CulturedDate(int year, int month, int day, CalendarType calendarType) : this(new DateTime(year, month, day, GetCalendar(calendarType)), calendarType)
        {
        }
        public CulturedDate(int year, int month, int day, int hour, int minute, int second, CalendarType calendarType) : this(new DateTime(year, month, day, hour, minute, second, GetCalendar(calendarType)), calendarType)
        {
        }

        /// <summary>
        /// Maps the enum to a fresh Calendar; any value other than Gregorian or Hebrew throws, so
        /// no CulturedDate can be constructed with it.
        /// </summary>
        private static Calendar GetCalendar(CalendarType culture)
        {
            switch (culture)
            {
                case CalendarType.Gregorian:
                    return new GregorianCalendar();
                case CalendarType.Hebrew:
                    return new HebrewCalendar();
                default:
                    throw new Exception($"${nameof(culture)} not supported: {culture.ToString()}.");
            }
        }

        /// <summary>
        /// Returns the raw DateTime, whose own Year, Month and Day properties are Gregorian
        /// regardless of CalendarType.
        /// </summary>
        public DateTime Date
        {
            get { return DateValue; }
        }
        public int Second
        {
            get
            {
                return this.Calendar.GetSecond(DateValue);
            }
        }
        public int Minute
        {
            get
            {
                return this.Calendar.GetMinute(DateValue);
            }
        }
        public int Hour
        {
            get
            {
                return this.Calendar.GetHour(DateValue);
            }
        }
        public int Day
        {
            get
            {
                return this.Calendar.GetDayOfMonth(DateValue);
            }
        }
        public DayOfWeek DayOfWeek
        {
            get
            {
                return this.Calendar.GetDayOfWeek(DateValue);
            }
        }
        public int Month
        {
            get
            {
                return this.Calendar.GetMonth(DateValue);
            }
        }
        public int Year
        {
            get
            {
                return this.Calendar.GetYear(DateValue);
            }
        }
        public int DaysInMonth
        {
            get
            {
                return this.Calendar.GetDaysInMonth(this.Year, this.Month);
            }
        }

        /// <summary>
        /// Varies with the year in the Hebrew calendar, where a leap year has 13 months instead of
        /// 12.
        /// </summary>
        public int MonthsInYear
        {
            get
            {
                return this.Calendar.GetMonthsInYear(this.Year);
            }
        }

        /// <summary>
        /// The calendar does the arithmetic, so adding days, months or years follows the chosen
        /// calendar's month lengths and leap rules.
        /// </summary>
        public CulturedDate AddDays(int value)
        {
            DateTime result = this.Calendar.AddDays(DateValue, value);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate AddMonths(int value)
        {
            DateTime result = this.Calendar.AddMonths(DateValue, value);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate AddYears(int value)
        {
            DateTime result = this.Calendar.AddYears(DateValue, value);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate StartOfDay()
        {
            DateTime result = new DateTime(this.Year, this.Month, this.Day, 0, 0, 0, this.Calendar);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate EndOfDay()
        {
            // Last millisecond of the day, 23:59:59.999, built from the calendar's own year, month
            // and day.
            DateTime result = new DateTime(this.Year, this.Month, this.Day, 23, 59, 59, 999, this.Calendar);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate FirstDayOfWeek(DayOfWeek startDayForWeek)
        {
            // Days to step back to the start day, wrapped into 0 to 6: a Wednesday (3) with a
            // Monday (1) start gives (7+3-1)%7 = 2; a Sunday (0) with a Monday start gives 6.
            // Weekdays are the same in every calendar, so the DateTime's own DayOfWeek suffices.
            int decrementSpan = (7 + (int)DateValue.DayOfWeek - (int)startDayForWeek) % 7;
            // Taking .Date drops the time, so the result is at midnight.
            DateTime result = DateValue.AddDays((-1 * decrementSpan)).Date;
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate FirstDayOfMonth()
        {
            DateTime result = new DateTime(this.Year, this.Month, 1, this.Calendar);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate LastDayOfMonth()
        {
            // Goes to the first of the next month in the chosen calendar and back one day, giving
            // the last day at midnight whatever that month's length.
            CulturedDate nextMonth = this.FirstDayOfMonth();
            nextMonth = nextMonth.AddMonths(1);
            DateTime nextMonthDate = nextMonth.Date;
            DateTime result = nextMonthDate.AddDays(-1);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate FirstDayOfYear()
        {
            int year = this.Calendar.GetYear(DateValue);
            DateTime result = new DateTime(year, 1, 1, Calendar);
            return new CulturedDate(result, this.CalendarType);
        }
        public CulturedDate LastDayOfYear()
        {
            // Same approach as LastDayOfMonth: first day of the next calendar year minus one day,
            // at midnight.
            CulturedDate nextYear = this.FirstDayOfYear();
            nextYear = nextYear.AddYears(1);
            DateTime nextYearDate = nextYear.Date;
            DateTime result = nextYearDate.AddDays(-1);
            return new CulturedDate(result, this.CalendarType);
        }

        /// <summary>
        /// The operators compare underlying instants only, so dates held under different calendars
        /// order by the moment they denote.
        /// </summary>
        public static bool operator >(CulturedDate date1, CulturedDate date2)
        {
            return DateTime.Compare(date1.Date, date2.Date) > 0;
        }
        public static bool operator <(CulturedDate date1, CulturedDate date2)
        {
            return DateTime.Compare(date1.Date, date2.Date) < 0;
        }
        public static bool operator >=(CulturedDate date1, CulturedDate date2)
        {
            return DateTime.Compare(date1.Date, date2.Date) >= 0;
        }
        public static bool operator <=(CulturedDate date1, CulturedDate date2)
        {
            return DateTime.Compare(date1.Date, date2.Date) <= 0;
        }
        public static bool operator ==(CulturedDate date1, CulturedDate date2)
        {
            return DateTime.Compare(date1.Date, date2.Date) == 0;
        }
        public static bool operator !=(CulturedDate date1, CulturedDate date2)
        {
            return DateTime.Compare(date1.Date, date2.Date) != 0;
        }
        /// <summary>
        /// Equality ignores CalendarType: the same instant under Gregorian and Hebrew is equal,
        /// which matches GetHashCode using DateValue alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CulturedDate && this == (CulturedDate)obj;
        }
        public override int GetHashCode()
        {
            return DateValue.GetHashCode();
        }
    }
}
