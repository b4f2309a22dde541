/*
 * Carries the settings for the merchant log report: payment number, customer, merchant type and
 * statuses, the name on the card, the masked card number, and an amount range.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Filter.Reports;

public class MerchantLogReportFilter : BaseReportFilter
{
    public string PaymentNumber { get; set; }

    public long? CustomerId { get; set; }

    public bool NoPayment { get; set; }

    public MerchantPaymentType? MerchantType { get; set; }

    public IList<MerchantTransactionStatus> MerchantStatuses { get; set; }

    public string NameOnCard { get; set; }

    public string MaskedCreditCardNumber { get; set; }

    public decimal? AmountFrom { get; set; }

    public decimal? AmountTo { get; set; }

    public bool NoneCardType { get; set; }

    /// <summary>
    /// JsonIgnore keeps this flag out of Newtonsoft JSON, so it is set in code and never read from
    /// or written to JSON.
    /// </summary>
    [JsonIgnore] public bool CalculateTotal { get; set; }
}
