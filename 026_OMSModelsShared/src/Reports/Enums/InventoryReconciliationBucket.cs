using System.ComponentModel;

namespace OMS.Models.Shared.Reports.Enums;

/// <summary>
/// Values are implicit, so inserting a member in the middle shifts the numbers of every later
/// bucket.
/// </summary>
public enum InventoryReconciliationBucket
{
    [Description("Cost basis")]
    CostBasis,

    [Description("Received, not billed")]
    ReceivedNotBilled,

    [Description("Not synced to QuickBooks")]
    NotSyncedToQb,

    [Description("Transfer / Count")]
    TransfersAndCounts,

    [Description("Timing")]
    Timing,

    // Read by the code, not declared in the first commit: values continue after the highest.
    [Description("Qb Transaction")]
    QbTransaction = 5,
    [Description("Valuation Gap")]
    ValuationGap = 6
}
