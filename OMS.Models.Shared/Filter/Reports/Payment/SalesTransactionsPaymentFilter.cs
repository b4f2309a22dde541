/*
 * Filter holding warehouse id and dashboard payment type pairs, in a list that may repeat a key,
 * plus one optional payment type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class SalesTransactionsPaymentFilter : BaseReportFilter
    {
        public IList<KeyValuePair<long, DashboardPaymentType>> WarehousePaymentTypePairs { get; set; }
        public DashboardPaymentType? PaymentType { get; set; }
    }
}
