/*
 * Summarizes one inventory adjustment for journal sync: the item, new quantity, unit, COGS and
 * landed cost amounts, and sync state.
 */
namespace OMS.Models.Shared.QuickBooks;

public class InventoryAdjustmentJournalDetailDto
{
    public long? InventoryAdjustmentId { get; set; }
    public string AdjustmentNumber { get; set; }
    public string ItemName { get; set; }
    public decimal? NewQty { get; set; }
    public string UnitOfMeasureName { get; set; }
    public decimal? COGSAmount { get; set; }
    public decimal? LandedCostAmount { get; set; }
    /// <summary>
    /// The adjustment date is carried as a string, not a DateTime.
    /// </summary>
    public string AdjustmentDate { get; set; }

    public bool? IsIncrease { get; set; }

    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
    public bool? IsOrphan { get; set; }
    public DateTime? SyncDate { get; set; }
}
