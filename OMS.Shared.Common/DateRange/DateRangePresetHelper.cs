/*
 * Builds standard date ranges for today, weeks, months, quarters and years from the local current
 * date, and converts between presets and ranges. GetPresetValues recomputes every range on each
 * call, and the lookups by preset or by range call it, so results follow the clock at call time.
 * The built-in ranges run from midnight of the first day to the last millisecond of the last day.
 * Custom presets use whole-day offsets. The extension methods test a date against a range and
 * shift a range in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.DateRange
{
    public static class DateRangePresetHelper
    {
        /// <summary>
        /// Last30 is offered here but has no entry in GetPresetValues, so GetDateRangeByPreset
        /// handles it on its own.
        /// </summary>
        public static List<DateRangePreset> GetValues()
        {
            return new List<DateRangePreset>
            {
                DateRangePreset.Today,
                DateRangePreset.Yesterday,
                DateRangePreset.Tomorrow,
                DateRangePreset.ThisWeek,
                DateRangePreset.ThisMonth,
                DateRangePreset.ThisQuarter,
                DateRangePreset.ThisYear,
                DateRangePreset.LastWeek,
                DateRangePreset.LastMonth,
                DateRangePreset.LastQuarter,
                DateRangePreset.LastYear,
                DateRangePreset.Last30,
            };
        }

        /// <summary>
        /// Every entry comes from DateTime.Today at the time of the call, so two calls on either
        /// side of midnight give different ranges.
        /// </summary>
        public static IList<KeyValuePair<DateRangePreset, DateRange>> GetPresetValues()
        {
            var startAndEndPreset = new List<KeyValuePair<DateRangePreset, DateRange>>();

            // Today
            var today = DateTime.Today;

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.Today,
                    new DateRange(today, GetEndOfTheDay(today))));

            // Tomorrow
            var tomorrowDate = today.AddDays(1).Date;

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.Tomorrow,
                    new DateRange(tomorrowDate, GetEndOfTheDay(tomorrowDate))));

            // Yesterday
            var yesterdayDate = today.AddDays(-1).Date;

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.Yesterday,
                    new DateRange(yesterdayDate, GetEndOfTheDay(yesterdayDate))));

            // This week
            var dayOfWeek = (int)today.DayOfWeek;
            // With Sunday as day 0, delta is the number of days since Sunday, and the (1 - 1) * 7
            // and - 0 terms add nothing. Example: Wednesday gives 3, so the week runs from the
            // previous Sunday through Saturday.
            var delta = ((1 - 1) * 7 + (dayOfWeek - 0)) % 7;
            var thisWeekFirstDate = today.AddDays(-1 * delta).Date;
            var thisWeekLastDate = thisWeekFirstDate.AddDays(6);

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.ThisWeek,
                    new DateRange(thisWeekFirstDate, GetEndOfTheDay(thisWeekLastDate))));

            // This month
            var thisMonthFirstDate = new DateTime(today.Year, today.Month, 1);

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.ThisMonth,
                    new DateRange(thisMonthFirstDate, GetEndOfTheMonth(thisMonthFirstDate))));

            // This quarter
            int quarterNumber = ((today.Month - 1) / 3) + 1;
            // Example: in May quarterNumber is 2 and the first month is 4, so the quarter runs
            // from April 1 to the last millisecond of June.
            var thisMonthQuarterFirstDate = new DateTime(today.Year, ((quarterNumber - 1) * 3) + 1, 1);
            // Third month of the quarter, ending one millisecond before the next month; GetEndOfTheDay
            // below keeps it at the last millisecond of that day.
            var thisMonthQuarterLastDate = GetEndOfTheMonth(thisMonthQuarterFirstDate.AddMonths(2));

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.ThisQuarter,
                    new DateRange(thisMonthQuarterFirstDate, GetEndOfTheDay(thisMonthQuarterLastDate))));

            // This year
            var thisYearFirstDate = new DateTime(today.Year, 1, 1);
            // One year after January 1 less one day is December 31, and GetEndOfTheDay below moves
            // it to that day's last millisecond.
            var thisYearLastDate = thisYearFirstDate.AddYears(1).AddDays(-1);

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.ThisYear,
                    new DateRange(thisYearFirstDate, GetEndOfTheDay(thisYearLastDate))));

            // Last Week
            dayOfWeek = (int)(today.AddDays(-7).DayOfWeek);
            // The day seven days ago is the same weekday as today, so last week is this week's
            // range moved back seven days.
            delta = ((1 - 1) * 7 + (dayOfWeek - 0)) % 7;
            var lastWeekFirstDate = today.AddDays(-7).AddDays(-1 * delta).Date;
            var lastWeekLastDate = lastWeekFirstDate.AddDays(6);

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.LastWeek,
                    new DateRange(lastWeekFirstDate, GetEndOfTheDay(lastWeekLastDate))));

            // Last Month
            var lastMonth = today.AddMonths(-1);
            // AddMonths(-1) in January lands in December of the previous year, so the year is
            // taken from lastMonth, not from today.
            var lastMonthFirstDate = new DateTime(lastMonth.Year, lastMonth.Month, 1);

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.LastMonth,
                    new DateRange(lastMonthFirstDate, GetEndOfTheMonth(lastMonthFirstDate))));

            // Last quarter
            var last3Month = today.AddMonths(-3);
            // Example: in February, three months back is November of the previous year, quarter 4,
            // so last quarter runs from October through December of that year.
            quarterNumber = ((last3Month.Month - 1) / 3) + 1;
            var lastMonthQuarterFirstDate = new DateTime(last3Month.Year, ((quarterNumber - 1) * 3) + 1, 1);
            var lastMonthQuarterLastDate = GetEndOfTheMonth(lastMonthQuarterFirstDate.AddMonths(2));

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.LastQuarter,
                    new DateRange(lastMonthQuarterFirstDate, GetEndOfTheDay(lastMonthQuarterLastDate))));

            // Last Year
            var lastYear = today.AddYears(-1);
            var lastYearFirstDate = new DateTime(lastYear.Year, 1, 1);
            var lastYearLastDate = lastYearFirstDate.AddYears(1).AddDays(-1);

            startAndEndPreset.Add(
                new KeyValuePair<DateRangePreset, DateRange>(
                    DateRangePreset.LastYear,
                    new DateRange(lastYearFirstDate, GetEndOfTheDay(lastYearLastDate))));

            return startAndEndPreset;
        }

        /// <summary>
        /// Last30 is built from a custom preset (-30, 1). Every other preset is looked up in
        /// GetPresetValues, and one with no entry there, such as None, gives an empty DateRange.
        /// </summary>
        public static DateRange GetDateRangeByPreset(DateRangePreset preset)
        {
            return preset switch
            {
                DateRangePreset.Last30 => GetDateRangeByPreset(new CustomDateRangePreset(-30, 1, string.Empty)),
                _ =>
                GetPresetValues()
                    .Any(x => x.Key == preset)
                        ? GetPresetValues()
                            .First(x => x.Key == preset)
                            .Value
                        : new DateRange(),
            };
        }

        /// <summary>
        /// A null preset gives an empty range. The start is midnight of today plus
        /// StartDaysFromNow. The end is midnight of today plus EndDaysFromNow, less one second.
        /// Example: (-30, 1) runs from midnight thirty days ago to 23:59:59 today. This end is one
        /// second short of the next day, unlike the millisecond used by the built-in presets.
        /// </summary>
        public static DateRange GetDateRangeByPreset(CustomDateRangePreset preset)
        {
            return preset == null
                ? new DateRange()
                : new DateRange(preset.StartDaysFromNow == null
                    ? null
                    : (DateTime?)DateTime.Today.AddDays(
                        (double)preset.StartDaysFromNow),
                    preset.EndDaysFromNow == null
                    ? null :
                    (DateTime?)DateTime.Today
                        .AddDays((double)preset.EndDaysFromNow)
                        .AddSeconds(-1));
        }

        public static CustomDateRangePreset GetCustomPresetByDateRange(
            IEnumerable<CustomDateRangePreset> presets,
            DateRange dateRange)
        {
            // TimeSpan.Days truncates toward zero. Example: a start thirty days back at 09:00 is
            // -29 days 15 hours from today, which gives -29, not -30.
            var startDaysFromToday = dateRange.StartDate == null
                    ? (int?)null
                    : (dateRange.StartDate - DateTime.Today)?.Days;
            // Adds back the second that GetDateRangeByPreset subtracted. Example: an end of
            // 23:59:59 today becomes midnight tomorrow and gives 1.
            var endDaysFromToday = dateRange.EndDate == null
                    ? (int?)null
                    : (dateRange.EndDate.Value.AddSeconds(1) - DateTime.Today).Days;

            // Returns the first preset whose two offsets both match, where a null offset matches
            // only null. Returns null if none match.
            return presets.FirstOrDefault(
                x => x.StartDaysFromNow == startDaysFromToday
                && x.EndDaysFromNow == endDaysFromToday);
        }

        /// <summary>
        /// A range matches only if both bounds equal a built-in range exactly, down to the
        /// millisecond. A null range or any other range gives None, and Last30 is never returned
        /// because it has no entry in GetPresetValues.
        /// </summary>
        public static DateRangePreset GetPresetByDateRange(DateRange dateRange)
        {
            return GetPresetValues().Any(x =>
                x.Value?.StartDate == dateRange?.StartDate
                && x.Value?.EndDate == dateRange?.EndDate)
                    ? GetPresetValues().First(x =>
                        x.Value.StartDate == dateRange.StartDate
                        && x.Value.EndDate == dateRange.EndDate
                    ).Key
                    : DateRangePreset.None;
        }

        /// <summary>
        /// Both bounds are inclusive and a missing bound leaves that side open, so an empty range
        /// contains every date.
        /// </summary>
        public static bool InRange(this DateRange range, DateTime date)
        {
            return (!range.StartDate.HasValue || (range.StartDate.Value <= date))
                && (!range.EndDate.HasValue || (range.EndDate.Value >= date));
        }

        /// <summary>
        /// Changes the range itself rather than returning a new one. Bounds that are null stay
        /// null, and a negative count moves the range earlier.
        /// </summary>
        public static void AddDays(this DateRange range, int days)
        {
            if (range.StartDate != null)
            {
                range.StartDate = range.StartDate.Value.AddDays(days);
            }

            if (range.EndDate != null)
            {
                range.EndDate = range.EndDate.Value.AddDays(days);
            }
        }

        #region Private methods

        private static DateTime GetEndOfTheDay(DateTime date)
        {
            // Example: any time on a day gives that same day at 23:59:59.999.
            return date.Date.AddDays(1).AddMilliseconds(-1);
        }

        /// <summary>
        /// Only the year and month of the input are used, so its day and time of day make no
        /// difference.
        /// </summary>
        private static DateTime GetEndOfTheMonth(DateTime date)
        {
            // Ends one millisecond before the next month, the same last millisecond as
            // GetEndOfTheDay.
            return (new DateTime(date.Year, date.Month, 1)).AddMonths(1).AddMilliseconds(-1);
        }

        #endregion Private methods
    }
}
