/*
 * Describes one journal line built from an inventory adjustment. It combines the account with its
 * debit or credit, the adjusted item with quantity and cost, and the journal number, date and sync
 * state.
 */
namespace OMS.Models.Shared.QuickBooks;

public class InventoryAdjustmentJournalLineDto
{
    public int LineNumber { get; set; }
    public long? ChartOfAccountId { get; set; }
    public string ChartOfAccountName { get; set; }
    public string ChartOfAccountQbId { get; set; }
    /// <summary>
    /// Debit and Credit are separate nullable amounts rather than one signed value.
    /// </summary>
    public decimal? Debit { get; set; }
    public decimal? Credit { get; set; }
    public string Memo { get; set; }
    public long InventoryAdjustmentId { get; set; }
    public string AdjustmentSourceNumber { get; set; }
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemDisplayName { get; set; }
    public decimal? Quantity { get; set; }
    public string UnitOfMeasureName { get; set; }
    public decimal? Cost { get; set; }
    public string JournalNumber { get; set; }
    public DateTime? JournalDate { get; set; }
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
    public bool? IsOrphan { get; set; }
    public DateTime? SyncDate { get; set; }
}
