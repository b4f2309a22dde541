/*
 * Summary report filter adding only an optional vendor id to BaseReportFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Payment.Vendor
{
    public class PaymentByVendorSummaryFilter : BaseReportFilter
    {
        public long? VendorId { get; set; }
    }
}
