namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Pure rule for the default requested ship date: the next day, unless a cutoff is enabled
/// and the local time has not yet passed it, in which case the same day.
/// </summary>
public static class SaleOrderRequestedShipDateHelper
{
    public static DateTime CalculateRequestedShipDate(
        DateTime nowUtc,
        DateTime nowLocal,
        bool cutoffEnabled,
        double? cutoffSecondsSinceMidnight)
    {
        if (!cutoffEnabled || cutoffSecondsSinceMidnight == null)
        {
            return nowUtc.AddDays(1);
        }

        var cutoffTime = TimeSpan.FromSeconds(cutoffSecondsSinceMidnight.Value);

        // The cutoff is compared with local time of day, but the returned date is built from the
        // UTC time. At exactly the cutoff the result is still the same day.
        return nowLocal.TimeOfDay > cutoffTime ? nowUtc.AddDays(1) : nowUtc;
    }
}
