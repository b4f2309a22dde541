/*
 * Report filter adding one optional vendor id to BaseReportFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Payment.Vendor
{
    public class PaymentByVendorDetailFilter : BaseReportFilter
    {
        public long? VendorId { get; set; }
    }
}
