/*
 * Finds the next run date of a recurring order. The public overloads start the search at the later
 * of today and the start date. The internal step drops dates past the stop date and, when it lands
 * on the start date itself, searches again from the next day. The weekly or monthly helper picks
 * the calendar day. The result gets the schedule's time of day, or midnight when none is set.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Shared.Common.Helpers;

public static class RecurringOrderScheduleHelper
{
    public static DateTime? CalculateNextRunDate(IRecurringOrderScheduleData data)
    {
        return CalculateNextRunDate(data, DateTime.Today);
    }

    public static DateTime? CalculateNextRunDate(IRecurringOrderScheduleData data, DateTime today)
    {
        if (data?.StartDate == null)
        {
            return null;
        }

        // A future start date is searched from itself, which the internal step then skips.
        var baseDate = data.StartDate.Value.Date > today.Date ? data.StartDate.Value.Date : today.Date;
        var nextDate = CalculateNextRunDateInternal(data, baseDate);

        if (nextDate == null)
        {
            return null;
        }

        return nextDate.Value.Date + (data.TimeOfDay ?? TimeSpan.Zero);
    }

    private static DateTime? CalculateNextRunDateInternal(IRecurringOrderScheduleData data, DateTime baseDate)
    {
        if (data.StartDate == null)
        {
            return null;
        }

        if (data.StopDate.HasValue && baseDate > data.StopDate.Value.Date)
        {
            return null;
        }

        DateTime? nextDate;
        switch (data.Frequency)
        {
            case RecurringOrderFrequency.Weekly:
            case RecurringOrderFrequency.Biweekly:
                nextDate = CalculateNextWeeklyRunDate(data, baseDate);
                break;
            case RecurringOrderFrequency.Monthly:
                nextDate = CalculateNextMonthlyRunDate(data, baseDate);
                break;
            default:
                return null;
        }

        if (nextDate != null && data.StopDate != null && nextDate.Value > data.StopDate.Value.Date)
        {
            return null;
        }

        // The start date never runs: e.g. a Monday start with Monday selected, searched from the
        // start, retries from Tuesday.
        if (nextDate != null && nextDate.Value == data.StartDate.Value.Date)
        {
            return CalculateNextRunDateInternal(data, nextDate.Value.AddDays(1));
        }

        return nextDate;
    }

    private static DateTime? CalculateNextWeeklyRunDate(IRecurringOrderScheduleData data, DateTime baseDate)
    {
        var selectedDaysOfWeek = data.SelectedDaysOfWeek;

        if (selectedDaysOfWeek == null)
        {
            return null;
        }

        var selectedSet = new HashSet<DayOfWeek>(selectedDaysOfWeek.Select(d => (DayOfWeek)d));

        if (selectedSet.Count == 0)
        {
            return null;
        }

        var isBiweekly = data.Frequency == RecurringOrderFrequency.Biweekly && data.StartDate.HasValue;
        var startDate = data.StartDate!.Value.Date;

        // Weekly meets every selected weekday within 7 days. Biweekly runs only in even weeks from
        // week 2 on: with a Monday start and Monday selected, searched from the start, days 0 and
        // 7 fall in weeks 0 and 1 and are skipped, and day 14 falls in week 2.
        var searchLimit = isBiweekly ? 21 : 7;
        for (var i = 0; i < searchLimit; i++)
        {
            var candidate = baseDate.AddDays(i);

            if (!selectedSet.Contains(candidate.DayOfWeek))
            {
                continue;
            }

            if (isBiweekly)
            {
                var weekDifference = (candidate - startDate).Days / 7;

                if (weekDifference < 2 || weekDifference % 2 != 0)
                {
                    continue;
                }
            }

            return candidate;
        }

        return null;
    }

    private static DateTime? CalculateNextMonthlyRunDate(IRecurringOrderScheduleData data, DateTime baseDate)
    {
        if (data.MonthDayType == RecurringMonthDayType.FirstDay)
        {
            var firstDayOfMonth = new DateTime(baseDate.Year, baseDate.Month, 1);
            // Base dates are midnight, so this month's first counts only when the base is the
            // first.
            return firstDayOfMonth >= baseDate ? firstDayOfMonth : firstDayOfMonth.AddMonths(1);
        }

        // MonthDay 0 gives no run date; larger days clamp to the month's end, so 31 runs on the
        // 30th of a 30-day month.
        var monthDay = Math.Min(data.MonthDay, DateTime.DaysInMonth(baseDate.Year, baseDate.Month));

        if (monthDay == 0)
        {
            return default;
        }

        var nextDate = new DateTime(baseDate.Year, baseDate.Month, monthDay);

        // The day has passed: move a month on and clamp again, e.g. MonthDay 30 from January 31
        // gives February's last day.
        if (nextDate < baseDate)
        {
            nextDate = nextDate.AddMonths(1);

            monthDay = Math.Min(data.MonthDay, DateTime.DaysInMonth(nextDate.Year, nextDate.Month));

            nextDate = new DateTime(nextDate.Year, nextDate.Month, monthDay);
        }

        return nextDate;
    }
}
