/*
 * One line of a document in the inventory asset reconciliation, with account, item, quantity, rate
 * and an amount in cents.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryAssetReconciliationDocLineDto
{
    public string? LineType { get; set; }
    public string? AccountName { get; set; }
    public string? ItemName { get; set; }
    public string? Memo { get; set; }
    public decimal? Qty { get; set; }
    public decimal? Rate { get; set; }
    /// <summary>
    /// Whole cents in a long, so 12.34 is held as 1234 and sums stay exact integers.
    /// </summary>
    public long AmountCents { get; set; }
    public bool IsInventoryAsset { get; set; }
    public bool Deleted { get; set; }
}
