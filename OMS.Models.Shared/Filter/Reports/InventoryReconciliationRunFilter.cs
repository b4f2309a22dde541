/*
 * Selects one inventory reconciliation run by its Guid, on top of the base filter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports;

public class InventoryReconciliationRunFilter : BaseFilter
{
	public Guid RunId { get; set; }
}
