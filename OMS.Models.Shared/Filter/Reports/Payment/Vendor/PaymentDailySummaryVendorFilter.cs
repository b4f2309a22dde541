/*
 * Vendor daily payment summary filter adding a list of dates.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Payment.Vendor
{
    public class PaymentDailySummaryVendorFilter : BaseReportFilter
    {
        public IList<DateTime> Dates { get; set; }
    }
}
