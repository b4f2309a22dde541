/*
 * Filters item shipping orders by one order id, vendor, customer, user, date range, brand and
 * category ids, plus a ViewAll switch, and every id and list here is optional.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.ItemShipping;

public class ItemShippingOrderFilter : BaseFilter
{
    public long? ItemShippingOrderId { get; set; }
    public long? VendorId { get; set; }
    public long? CustomerId { get; set; }
    public long? UserId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public bool ViewAll { get; set; }
    public IList<long> BrandIds { get; set; }
    public IList<long> CategoryIds { get; set; }
}
