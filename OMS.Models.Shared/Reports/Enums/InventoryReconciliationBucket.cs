/*
 * Categories that group inventory reconciliation differences, each with a readable Description.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Reports.Enums;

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

    /// <summary>
    /// The explicit 5 and 6 continue the implicit 0–4 run. Inserting a member above would shift the
    /// implicit values into collisions.
    /// </summary>
    [Description("Qb Transaction")]
    QbTransaction = 5,
    [Description("Valuation Gap")]
    ValuationGap = 6
}
