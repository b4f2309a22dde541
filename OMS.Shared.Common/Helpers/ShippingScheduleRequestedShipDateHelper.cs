namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Pure rule for the "Unscheduled" default filter cutoff. The cutoff is the last second of
/// today (or of tomorrow when that default is enabled); once the end-of-day time has passed,
/// or when no end-of-day time is set, it moves one day further. Returns null when neither
/// default is enabled.
/// </summary>
public static class ShippingScheduleRequestedShipDateHelper
{
    public static DateTime? GetUnscheduledCutoff(
        bool tillTodayByDefault,
        bool tillTomorrowByDefault,
        double? endOfDaySecondsSinceMidnight,
        DateTime now)
    {
        var today = now.Date;
        // With no end-of-day time set, this is false, so the cutoff moves one day further.
        var isBeforeEndOfDay = endOfDaySecondsSinceMidnight.HasValue
                               && now.TimeOfDay.TotalSeconds < endOfDaySecondsSinceMidnight.Value;
        var dayOffset = isBeforeEndOfDay ? 1 : 2;
        // For example, at 10:00 with end-of-day 17:00, today is Mon and this gives Tue 23:59:59.
        // After 17:00 it gives Wed 23:59:59.
        var endOfTomorrow = today.AddDays(dayOffset + 1).AddSeconds(-1);

        // Tomorrow takes precedence when both defaults are enabled.
        if (tillTomorrowByDefault)
        {
            return endOfTomorrow;
        }

        if (tillTodayByDefault)
        {
            var endOfToday = today.AddDays(dayOffset).AddSeconds(-1);

            return endOfToday;
        }

        return null;
    }
}
