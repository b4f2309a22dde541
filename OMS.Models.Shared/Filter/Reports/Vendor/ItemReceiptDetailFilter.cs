/*
 * Carries id pairs, a vendor and an order type for the item receipt detail report.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Vendor;

public class ItemReceiptDetailFilter : BaseReportFilter
{
    public IList<KeyValuePair<long, int>> IdPairs { get; set; }
    public long? VendorId { get; set; }
    public BusinessObjectType? OrderType { get; set; }
}
