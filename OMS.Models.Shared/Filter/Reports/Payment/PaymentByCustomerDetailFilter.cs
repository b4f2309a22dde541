/*
 * Customer payment detail filter: number searches, order date and amount ranges as nullable
 * bounds, payment, card, status, provider and register choices, and id pairs tagged by business
 * object type. Every criterion is a nullable value or a list, so any of them can be left unset,
 * and the two bools default to false.
 */
using OMS.Models.Shared.Base.Filter;
using Newtonsoft.Json;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Reports.Enums;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class PaymentByCustomerDetailFilter : BaseReportFilter
    {
        public IList<long> ChannelCustomerIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool OnlyConnectedToProforma { get; set; }
        public string PaymentNumber { get; set; }
        public string OrderNumber { get; set; }
        public string PaymentTypeNumber { get; set; }
        /// <summary>
        /// The class does not check that From precedes To, and either bound can be null on its own.
        /// </summary>
        public DateTime? OrderDateFrom { get; set; }
        public DateTime? OrderDateTo { get; set; }
        public PaymentType? PaymentType { get; set; }
        /// <summary>
        /// Elements are nullable, so this list can hold null entries, unlike the card type list in
        /// PaymentsSummaryFilter.
        /// </summary>
        public IList<CreditCardTypes?> CreditCardTypes { get; set; }
        public ExtendedPaymentType? ExtendedPaymentType { get; set; }
        public MerchantTransactionStatus? Status { get; set; }
        public MerchantPaymentType? Charge { get; set; }
        public ApplicationType? ApplicationType { get; set; }
        /// <summary>
        /// Amount and total payment ranges, like the date range, are separate nullable bounds with
        /// no order check here.
        /// </summary>
        public decimal? AmountFrom { get; set; }
        public decimal? AmountTo { get; set; }
        public decimal? TotalPaymentFrom { get; set; }
        public decimal? TotalPaymentTo { get; set; }
        public long? CashRegisterId { get; set; }
        public CloseCashRegisterStatus? RegisterStatus { get; set; }
        public PaymentProviderType? ProviderType { get; set; }
        public IList<KeyValuePair<long, BusinessObjectType>> IdPairs { get; set; }
        /// <summary>
        /// Ignored by Newtonsoft, so it is lost when the filter goes through JSON.
        /// </summary>
        [JsonIgnore]
        public CustomerNameType CustomerNameType { get; set; }
    }
}
