/*
 * Paging filter for vendor items by item, vendor, name, description and department, with a
 * ConvertToPurchaseOrderUom flag.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Vendor;

public class VendorItemFilter : BaseFilter
{
	public long? ItemId { get; set; }
	public long? VendorId { get; set; }
	public string Name { get; set; }
	public string Description { get; set; }
	public long? DepartmentId { get; set; }
	public bool ConvertToPurchaseOrderUom { get; set; }
}
