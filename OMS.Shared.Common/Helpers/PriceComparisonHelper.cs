namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Helpers for comparing monetary values where only the 2-decimal rounded value matters.
/// Used by both Store and DAL when deciding whether to send a channel price update.
///
/// Why: the value pushed to a sales channel is rounded to 2dp, so any source-side change
/// (whether at more than 2dp or at the same 2dp) that rounds to the same 2dp result
/// produces an identical channel-visible price. Sending would be a wasted API call.
/// </summary>
public static class PriceComparisonHelper
{
    /// <summary>
    /// Matches the two-decimal scale of the channel-visible price.
    /// </summary>
    private const int ChannelPriceScale = 2;

    /// <summary>
    /// True when both values round to the same value at 2 decimal places
    /// (i.e., the channel-visible price would not change).
    /// </summary>
    public static bool AreEqualAt2dp(decimal left, decimal right)
        => decimal.Round(left, ChannelPriceScale, MidpointRounding.AwayFromZero)
           == decimal.Round(right, ChannelPriceScale, MidpointRounding.AwayFromZero);

    /// <summary>
    /// True when the two values would round to different prices at 2 decimal places
    /// (i.e., a channel update is warranted).
    /// </summary>
    public static bool DifferAt2dp(decimal left, decimal right)
        => !AreEqualAt2dp(left, right);
}
