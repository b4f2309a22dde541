using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

/// <summary>
/// Periods for splitting suggested purchase orders by date. Values run from None (0) to Days45 (5).
/// </summary>
public enum SuggestPurchaseOrderSplitDateRanges
{
    [Description("")] None,
    [Description("Day")] Day,
    [Description("Week")] Week,
    [Description("Month")] Month,
    [Description("Days 30")]
    Days30,
    [Description("Days 45")]
    Days45,
}
