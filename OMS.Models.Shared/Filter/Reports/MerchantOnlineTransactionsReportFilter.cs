/*
 * Holds the search criteria for an online merchant transactions report, on top of the paging,
 * sorting and date fields inherited from the base report filter. The copy constructor reads those
 * base fields and every property this class declares from another filter, so a further query can
 * start from the same criteria. Scalars and strings are assigned directly, while each list that is
 * copied is rebuilt, so the two filters share no list instance.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Filter.Reports;

/// <summary>
/// Filter for online merchant transactions. The Total properties are decimals that default to zero.
/// </summary>
public class MerchantOnlineTransactionsReportFilter : BaseReportFilter
{
    /// <summary>
    /// Leaves every property at its language default: null for strings and lists, false for flags,
    /// and the zero value for ProviderType.
    /// </summary>
    public MerchantOnlineTransactionsReportFilter()
    {
    }

    /// <summary>
    /// A copy of the other filter's values; its lists are copied too, so changing them on one
    /// filter leaves the other as it was.
    /// </summary>
    public MerchantOnlineTransactionsReportFilter(MerchantOnlineTransactionsReportFilter other)
    {
        Skip = other.Skip;
        Take = other.Take;
        Query = other.Query;
        OrderBy = other.OrderBy;
        OrderDirection = other.OrderDirection;
        UpdatedFrom = other.UpdatedFrom;
        UpdatedTo = other.UpdatedTo;
        IsExtendedSearch = other.IsExtendedSearch;
        UtcHourOffSet = other.UtcHourOffSet;
        CurrentId = other.CurrentId;

        // The null-conditional keeps a missing list missing instead of turning it into an empty
        // one; a list of three ids becomes a new list of those same three ids.
        Ids = other.Ids?.ToList();
        DateFrom = other.DateFrom;
        DateTo = other.DateTo;
        UtcOffSetFrom = other.UtcOffSetFrom;
        UtcOffSetTo = other.UtcOffSetTo;
        WarehouseIds = other.WarehouseIds?.ToList();
        CustomerIds = other.CustomerIds?.ToList();
        Number = other.Number;
        AdjustmentTime = other.AdjustmentTime;
        SizeIds = other.SizeIds?.ToList();
        IncludeAllSizes = other.IncludeAllSizes;
        ColorIds = other.ColorIds?.ToList();
        IncludeAllColors = other.IncludeAllColors;

        // This class's own string id list is rebuilt the same way, so it is not shared with the
        // source either.
        StringIds = other.StringIds?.ToList();
        ProviderType = other.ProviderType;
        AccessSettingId = other.AccessSettingId;
        CustomerId = other.CustomerId;
        CustomerName = other.CustomerName;
        PaymentNumber = other.PaymentNumber;
        MerchantTransactionId = other.MerchantTransactionId;
        NameOnCard = other.NameOnCard;
        MaskedCreditCardNumber = other.MaskedCreditCardNumber;
        BatchNumber = other.BatchNumber;
        Amount = other.Amount;
        NotExistInSystem = other.NotExistInSystem;
        FilterWithCustomerId = other.FilterWithCustomerId;
        LastTransactionDate = other.LastTransactionDate;
        // The three totals are copied by value, so a copy starts with the source's sums rather
        // than zero.
        TotalPaymentsAmount = other.TotalPaymentsAmount;
        TotalSalesAmount = other.TotalSalesAmount;
        TotalCreditsAmount = other.TotalCreditsAmount;
    }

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
