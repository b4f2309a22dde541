/*
 * Extends the inventory asset reconciliation inputs with an optional run id and a count of
 * register pages.
 */
namespace OMS.Models.Shared.Filter.Reports;

public class StartInventoryReconciliationFilter : InventoryAssetReconciliationFilter
{
	public Guid? RunId { get; set; }
	public int RegisterPageCount { get; set; }
}
