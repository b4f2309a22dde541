/*
 * Payment summary filter with payment, card, status, provider, amount, register, user and id-pair
 * criteria. Sorting is rebuilt from the inherited OrderBy and OrderDirection on every read, so two
 * reads give separate objects; for example OrderBy "Amount" yields FieldName "Amount" with the
 * direction in force at that read.
 */
using OMS.Models.Shared.Base.Filter;
using Newtonsoft.Json;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Reports.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class PaymentsSummaryFilter : BaseReportFilter
    {
        public IList<long> CustomerTypeIds { get; set; }
        public PaymentType? PaymentType { get; set; }
        /// <summary>
        /// Elements are non-nullable, unlike the card type list in PaymentByCustomerDetailFilter.
        /// </summary>
        public IList<CreditCardTypes> CreditCardTypes { get; set; }
        public MerchantTransactionStatus? Status { get; set; }
        public MerchantPaymentType? Charge { get; set; }
        /// <summary>
        /// Either amount bound may be null, and their order is not checked here.
        /// </summary>
        public decimal? AmountFrom { get; set; }
        public decimal? AmountTo { get; set; }
        public long? CashRegisterId { get; set; }
        public PaymentProviderType? ProviderType { get; set; }
        public IList<KeyValuePair<long, BusinessObjectType>> IdPairs { get; set; }
        /// <summary>
        /// Skipped by Newtonsoft, so it does not survive a JSON round trip.
        /// </summary>
        [JsonIgnore]
        public CustomerNameType CustomerNameType { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public long? UserId { get; set; }
        public bool ShowOnlyNotApplied { get; set; }
        public ApplicationType? ApplicationType { get; set; }

        /// <summary>
        /// The sort asked for (OrderBy and OrderDirection); null when no field is chosen. Not sent:
        /// the two fields travel themselves.
        /// </summary>
        [JsonIgnore]
        public ReportSorting Sorting => string.IsNullOrEmpty(OrderBy) ? null : new ReportSorting { FieldName = OrderBy, Direction = OrderDirection };
    }
}
