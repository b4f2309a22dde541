/*
 * Bundles reconciliation rows with valuation drivers, an optional go-live date and inventory
 * account names; the lists and Drivers start non-null and empty.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryAssetReconciliationResultDto
{
    public IList<InventoryAssetReconciliationItemDto> Rows { get; set; } = new List<InventoryAssetReconciliationItemDto>();
    public InventoryValuationDriversDto Drivers { get; set; } = new();

    public DateTime? GoLiveDate { get; set; }

    public IList<string> InventoryAccountNames { get; set; } = new List<string>();
}
