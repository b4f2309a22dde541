/*
 * Selects the lines of one document, by id and family, for inventory asset reconciliation. The
 * chart of account id list starts empty rather than null.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports;

public class InventoryAssetReconciliationDocLinesFilter : BaseFilter
{
	public long DocId { get; set; }
	public string Family { get; set; }
	public IList<long> InventoryAssetChartOfAccountIds { get; set; } = new List<long>();
}
