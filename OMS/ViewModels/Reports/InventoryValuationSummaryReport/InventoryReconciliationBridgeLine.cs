/*
 * Holds one labeled amount of an inventory reconciliation bridge, flagged as an anchor or a
 * section header, and optionally tagged with a bucket.
 */
using OMS.Models.Shared.Reports.Enums;

namespace OMS.ViewModels.Reports.InventoryValuationSummaryReport;

public class InventoryReconciliationBridgeLine
{
    public string Label { get; set; }
    public decimal Amount { get; set; }
    public bool IsAnchor { get; set; }
    public bool IsSectionHeader { get; set; }
    public InventoryReconciliationBucket? Bucket { get; set; }
}
