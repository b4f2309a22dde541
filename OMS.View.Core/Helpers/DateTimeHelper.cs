/*
 * Turns single-key shortcuts into dates for date inputs, and stretches filter dates so that a date
 * given only to the day covers that whole day. CutFilterDate sends a lone end date through the
 * same range logic that CutOrderFilterDate uses.
 */
using System;
using System.Windows.Input;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Extensions;

namespace OMS.View.Core.Helpers;

public static class DateTimeHelper
{
    /// <summary>
    /// T gives today at midnight, Y gives 1 January and M the first of this month, both at
    /// midnight, and W gives this week's Monday through StartOfWeek. Add and Subtract move current
    /// by one day. Any other key, or Add or Subtract with no current value, returns null.
    /// </summary>
    public static DateTime? ProcessShortcuts(Key key, DateTime? current = null)
    {
        if (key == Key.T)
        {
            var now = DateTime.Today.Date;
            return now;
        }

        if (key == Key.Y)
        {
            var now = DateTime.Now;
            var firstDayOfYear = new DateTime(now.Year, 1, 1);
            return firstDayOfYear;
        }

        if (key == Key.M)
        {
            var now = DateTime.Now;
            var firstDayOfMonth = new DateTime(now.Year, now.Month, 1);
            return firstDayOfMonth;
        }

        if (key == Key.W)
        {
            var now = DateTime.Now;
            var firstDayOfWeek = now.StartOfWeek(DayOfWeek.Monday);
            return firstDayOfWeek;
        }

        if (key == Key.Add && current != null)
        {
            var tomorrow = current.Value.AddDays(1);
            return tomorrow;
        }

        if (key == Key.Subtract && current != null)
        {
            var yesterday = current.Value.AddDays(-1);
            return yesterday;
        }

        return null;
    }
    
    /// <summary>
    /// Treats the date as the end of a range with no start, so 5 March 14:30 becomes 5 March 23:59,
    /// and null stays null.
    /// </summary>
    public static DateTime? CutFilterDate(this DateTime? date)
    {
        DateRange dateRange = new(null, null);
        dateRange.EndDate = date;
        var result = CutOrderFilterDate(dateRange);
        return result?.EndDate;
    }
    
    /// <summary>
    /// Changes the given instance in place and returns it. If start and end fall on different days,
    /// or both are missing, the range is returned unchanged.
    /// </summary>
    public static DateRange CutOrderFilterDate(DateRange dateRange)
    {
        if (dateRange == null)
            return null;
        
        if (dateRange.StartDate.HasValue && dateRange.EndDate.HasValue)
        {
            // Times are ignored here, so a start of 5 March 14:00 and an end of 5 March 09:00
            // become 00:00 to 23:59 on 5 March.
            if (dateRange.StartDate.Value.Date == dateRange.EndDate.Value.Date)
            {
                dateRange.StartDate = new DateTime(dateRange.StartDate.Value.Year, dateRange.StartDate.Value.Month,
                    dateRange.StartDate.Value.Day);
                // The end is 23:59:00 with no seconds, so times later in that final minute fall
                // after the end.
                dateRange.EndDate = dateRange.StartDate.Value.AddHours(23).AddMinutes(59);
            }
        }
        else if (dateRange.StartDate.HasValue && !dateRange.EndDate.HasValue)
        {
            dateRange.StartDate = new DateTime(dateRange.StartDate.Value.Year, dateRange.StartDate.Value.Month,
                dateRange.StartDate.Value.Day);
        }
        else if (!dateRange.StartDate.HasValue && dateRange.EndDate.HasValue)
        {
            var newEndDate = new DateTime(dateRange.EndDate.Value.Year, dateRange.EndDate.Value.Month,
                dateRange.EndDate.Value.Day);
            dateRange.EndDate = newEndDate.AddHours(23).AddMinutes(59);
        }

        return dateRange;
    }
}
