/*
 * Draft and open purchase order report filter with an optional vendor id.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.PurchaseOrder
{
    public class DraftOpenPOReportFilter : BaseReportFilter
    {
        public long? VendorId { get; set; }
    }
}
