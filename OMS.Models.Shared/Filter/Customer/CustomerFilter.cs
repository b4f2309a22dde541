/*
 * Criteria for searching customers, built on NameFilter. It holds location, email and phone text,
 * an active state, and customer type, parent, sales rep, warehouse, size and color ids. It also
 * holds ids to skip, a name match type, and many bool switches for what to include or load. It
 * declares ISaleRepListFilter and IAltSalesRepListFilter, so code written against those interfaces
 * can take it.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Base.Filter.Interfaces;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerFilter : NameFilter, ISaleRepListFilter, IAltSalesRepListFilter
{
    /// <summary>
    /// SearchByAddress is the only member given a starting value. It is true unless a caller turns
    /// it off, while every other bool here starts as false.
    /// </summary>
    public bool SearchByAddress { get; set; } = true;
    
    public string Location { get; set; }

    public string Email { get; set; }

    public string CustomerPhone { get; set; }

    /// <summary>
    /// ActiveState and NameMatchType are non-nullable enums, so an unset value is the enum's zero
    /// member, not null.
    /// </summary>
    public ActiveState ActiveState { get; set; }

    public long? CustomerTypeId { get; set; }

    public long? ParentId { get; set; }

    public bool OnlyOpenBalance { get; set; }

    public bool ExcludeInReviewInvoicesFromPaymentTransactions { get; set; }

    public bool IncludeProformaInvoices { get; set; }

    public bool IncludeInReviewInvoices { get; set; }

    public bool LoadAdditionalInfo { get; set; }

    public bool LoadBillingAddress { get; set; }

    public bool ShowOnlyInternal { get; set; }

    public bool CalculateCustomerBalance { get; set; }

    public bool ReturnCustomerDisplayName { get; set; }

    public bool SkipChannelCustomers { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips SearchParentAndChildCustomers in both directions, so only code can set
    /// it.
    /// </summary>
    [JsonIgnore]
    public bool SearchParentAndChildCustomers { get; set; }

    /// <summary>
    /// SalesRepresentativeId is a single optional id, separate from the SalesRepIds list below;
    /// both can be sent.
    /// </summary>
    public long? SalesRepresentativeId { get; set; }

    public IList<long> SalesRepIds { get; set; }

    public IList<long> AltSalesRepIds { get; set; }

    public IList<long> Ids { get; set; }

    public bool ExcludeChannels { get; set; }

    public bool WithPostCodes { get; set; }

    public bool ECommerceOnly { get; set; }

    public bool ExcludeReferrer { get; set; }

    public bool ShowParentsColumn { get; set; }

    public bool ExcludeChildren { get; set; }

    public bool IsAnonymous { get; set; }

    public bool CalculateBalance { get; set; }

    public bool SearchByPhoneNumberOnly { get; set; }

    public bool SearchByNameCriteriaOnly { get; set; }

    public bool ExcludeFromReportsAndDashboard { get; set; }

    public IList<long> WarehouseIds { get; set; }

    public bool OnlyExcluded { get; set; }

    public bool LoadAltReps { get; set; }

    public IList<long> SizeIds { get; set; }

    public IList<long> ColorIds { get; set; }

    public NameMatchType NameMatchType { get; set; }

    public bool DisplayNameOnReports { get; set; }

    public IList<long> SkipIds { get; set; }

    /// <summary>
    /// Asks the server to match only customers assigned to the current user (sent by the report
    /// notification customer picker).
    /// </summary>
    public bool ByAssign { get; set; }

    /// <summary>
    /// Whether the found customers carry their currency ids.
    /// </summary>
    public bool IncludeCurrencyIds { get; set; }

    /// <summary>
    /// Whether potential customers are left out of the search.
    /// </summary>
    public bool IgnorePotential { get; set; }
}
