/*
 * Filter criteria for vendor consignment lookups: an optional item, vendor, purchase order number
 * and phone.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Bill;

public class VendorConsignmentFilter : BaseFilter
{
	public long? ItemId { get; set; }

	public long? VendorId { get; set; }

	public string PONumber { get; set; }

	public string Phone { get; set; }
}
