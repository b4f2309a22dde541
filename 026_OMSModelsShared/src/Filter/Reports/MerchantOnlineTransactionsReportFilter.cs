using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Filter.Reports;

/// <summary>
/// Filter for online merchant transactions. The Total properties are decimals that default to zero.
/// </summary>
public class MerchantOnlineTransactionsReportFilter : BaseReportFilter
{
    public IList<string> StringIds { get; set; }

    public PaymentProviderType ProviderType { get; set; }

    public string AccessSettingId { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerName { get; set; }

    public string PaymentNumber { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips this property, so it never travels in serialized form.
    /// </summary>
    [JsonIgnore]
    public string MerchantTransactionId { get; set; }

    public string NameOnCard { get; set; }

    public string MaskedCreditCardNumber { get; set; }

    public string BatchNumber { get; set; }

    public decimal? Amount { get; set; }

    public bool NotExistInSystem { get; set; }

    public bool FilterWithCustomerId { get; set; }

    public DateTime? LastTransactionDate { get; set; }

    public decimal TotalPaymentsAmount { get; set; }

    public decimal TotalSalesAmount { get; set; }

    public decimal TotalCreditsAmount { get; set; }
}
