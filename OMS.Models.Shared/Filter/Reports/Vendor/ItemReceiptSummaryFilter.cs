/*
 * Narrows the item receipt summary report to one vendor when VendorId is set.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Vendor;

public class ItemReceiptSummaryFilter : BaseReportFilter
{
    public long? VendorId { get; set; }
}
