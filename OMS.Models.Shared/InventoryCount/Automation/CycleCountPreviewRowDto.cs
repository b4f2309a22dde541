using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// One item+bin (or distinct on-hand row) a FindItem count would generate, for the 'preview the counts to be
// generated in FindItem' feature. Carries both pieces of UI context that keep a repeated (ItemId,
// InventoryLocationId) pair distinguishable to staff.
public class CycleCountPreviewRowDto
{
    public long? ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string ItemName { get; set; }
    public long? InventoryLocationId { get; set; }
    public string LocationName { get; set; }
    public string LocationSummary { get; set; }
    public int LocationCount { get; set; }
    public decimal Qty { get; set; }
    public InventoryCountStockKind StockKind { get; set; }
    public DateTime? LastCountedAt { get; set; }
    /// <summary>
    /// OpenCountNumber names the open count that already holds this row when IsAlreadyBeingCounted
    /// is set.
    /// </summary>
    public bool IsAlreadyBeingCounted { get; set; }
    public string OpenCountNumber { get; set; }
    public InventoryCountAttentionReason AttentionReason { get; set; }
    public string SelectionMatch { get; set; }
    /// <summary>
    /// EligibleRowCount and RowsCount are totals for the grid, carried on each row.
    /// </summary>
    public int EligibleRowCount { get; set; }
    public int RowsCount { get; set; }
}
