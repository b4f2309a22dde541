using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// One raw eligible row for CycleCountSelector.SelectRowsFromRawCandidates to cap - no 'already being
// counted' / coverage / exclusion filtering applied yet; CoverageSql counts the same raw set as
// NextRunUnitCount, so the two can't drift.
public class CycleCountRawCandidateDto
{
    public long ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string ItemName { get; set; }
    public long? InventoryLocationId { get; set; }
    public string LocationName { get; set; }
    public int? LocationIndex { get; set; }
    public InventoryCountStockKind StockKind { get; set; }
    public decimal Qty { get; set; }
    public DateTime? LastCountedAt { get; set; }
    public string SelectionMatch { get; set; }
    /// <summary>
    /// RotationOrder fixes the order the cap takes rows in, so a capped run always picks the same
    /// rows first.
    /// </summary>
    public int RotationOrder { get; set; }
}
