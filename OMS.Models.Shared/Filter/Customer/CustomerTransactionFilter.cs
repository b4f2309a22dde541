/*
 * Criteria for a customer's transactions, built on NameFilter. It holds transaction types, sale
 * order statuses, number, date and amount bounds, a tab, sales reps, id/type pairs and inclusion
 * switches. Copy builds a new filter from most of the same values.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerTransactionFilter : NameFilter
{
    public SearchCustomerTransactionType Type { get; set; }

    /// <summary>
    /// Statuses starts as an empty list, so it is not null unless a caller assigns null.
    /// </summary>
    public IList<SaleOrderStatus> Statuses { get; set; } = new List<SaleOrderStatus>();

    public List<SearchCustomerTransactionType> Types { get; set; }

    public string Number { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }
    
    public CustomerTransactionTabs TransactionTab { get; set; }

    public bool IncludeOpenSo { get; set; }

    public bool IncludeInReviewInvoices { get; set; }
    
    public bool IncludeProformaInvoices { get; set; }
    
    public decimal? AmountFrom { get; set; }

    public decimal? AmountTo { get; set; }

    public IList<long> SalesRepIds { get; set; }

    public bool IsCollectionReport { get; set; }

    /// <summary>
    /// IdTypes pairs each long id with its BusinessObjectType.
    /// </summary>
    public IList<KeyValuePair<long, BusinessObjectType>> IdTypes { get; set; }

    public bool ExcludeInReview { get; set; }

    public bool OpenBalanceOnly { get; set; }

    public bool ExcludeInReviewInvoicesFromPaymentTransactions { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips this flag and the two below in both directions, so they never come
    /// from a JSON body; Copy still carries them over.
    /// </summary>
    [JsonIgnore]
    public bool IncludeProformaInvoicesInCounters { get; set; }

    [JsonIgnore]
    public bool IncludeInReviewInvoicesInCounters { get; set; }

    [JsonIgnore]
    public bool IncludeSoInCounters { get; set; }

    /// <summary>
    /// Makes a shallow copy. Statuses, SalesRepIds and IdTypes are shared, so adding a status to
    /// the copy's Statuses also changes this filter's. Types is not copied and is null in the
    /// result. Inherited members other than CustomerId take a new instance's values.
    /// </summary>
    public CustomerTransactionFilter Copy()
    {
        return new CustomerTransactionFilter
        {
            Type = Type,
            Statuses = Statuses,
            Number = Number,
            DateFrom = DateFrom,
            DateTo = DateTo,
            CustomerId = CustomerId,
            TransactionTab = TransactionTab,
            IncludeOpenSo = IncludeOpenSo,
            IncludeInReviewInvoices = IncludeInReviewInvoices,
            IncludeProformaInvoices = IncludeProformaInvoices,
            AmountFrom = AmountFrom,
            AmountTo = AmountTo,
            SalesRepIds = SalesRepIds,
            IsCollectionReport = IsCollectionReport,
            IdTypes = IdTypes,
            ExcludeInReview = ExcludeInReview,
            OpenBalanceOnly = OpenBalanceOnly,
            ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions,
            IncludeProformaInvoicesInCounters = IncludeProformaInvoicesInCounters,
            IncludeInReviewInvoicesInCounters = IncludeInReviewInvoicesInCounters,
            IncludeSoInCounters = IncludeSoInCounters
        };
    }
}
