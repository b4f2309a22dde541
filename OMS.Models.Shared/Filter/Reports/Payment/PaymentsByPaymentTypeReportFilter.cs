/*
 * Report filter limiting payments to sales reps, customer types and a list of extended payment
 * types.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class PaymentsByPaymentTypeReportFilter : BaseReportFilter
    {
        public IList<long> SalesRepIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public IList<ExtendedPaymentType> PaymentTypes { get; set; }
    }
}
