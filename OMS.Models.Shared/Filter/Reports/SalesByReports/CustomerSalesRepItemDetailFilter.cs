/*
 * Carries the settings for the customer and sales rep item detail reports. They cover channel,
 * customer type and rep lists, order and bill numbers, shipping status, and item class, brand,
 * department and category lists. Switches turn on item detail, cost, commission and paid or billed
 * views, and a grouping and a vendor can be chosen. Two members are kept out of JSON and must be
 * set in code.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.SalesByReports;

public class CustomerSalesRepItemDetailFilter : BaseReportFilter
{
    public bool OrderByCustomer { get; set; }

    /// <summary>
    /// Channel customers are picked by id here; ExcludeChannels is a separate switch.
    /// </summary>
    public IList<long> ChannelCustomerIds { get; set; }
    public bool ExcludeChannels { get; set; }

    public IList<long> CustomerTypesIds { get; set; }
    public bool WithNoCustomerTypes { get; set; }

    public IList<long> SalesRepIds { get; set; }

    public IList<long> AltSalesRepIds { get; set; }

    /// <summary>
    /// Order numbers come as a single string, not as a list.
    /// </summary>
    public string OrderNumbers { get; set; }

    public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }

    public string BillNumber { get; set; }

    public BusinessObjectType? Type { get; set; }

    public bool NeedItemDetail { get; set; }

    public bool NeedItemColorSize { get; set; }

    public long? ItemId { get; set; }

    /// <summary>
    /// Each pair joins an id, which may be null, with its business object type.
    /// </summary>
    public IList<KeyValuePair<long?, BusinessObjectType>> IdTypes { get; set; }

    public bool ExcludeInReview { get; set; }

    public bool ExcludeProforma { get; set; }

    public bool ShowCost { get; set; }

    public IList<long> ItemClassIds { get; set; }

    public IList<long> BrandIds { get; set; }

    public IList<long> DepartmentIds { get; set; }

    public IList<long> CategoryIds { get; set; }

    public bool OnlyItemsWithNotZeroQty { get; set; }

    /// <summary>
    /// These three switches stand beside the brand, category and item class id lists above.
    /// </summary>
    public bool IncludeAllBrands { get; set; }

    public bool IncludeAllCategories { get; set; }

    public bool IncludeAllItemClasses { get; set; }

    public bool NeedCommissionInfo { get; set; }

    public bool ShowCommission { get; set; }

    /// <summary>
    /// The paid, unpaid, billed and unbilled commission views are four independent switches.
    /// </summary>
    public bool ShowPaidOnly { get; set; }
    public bool ShowUnpaidOnly { get; set; }
    public bool ShowBilledCommission { get; set; }
    public bool ShowUnbilledCommission { get; set; }

    public bool SkipZeroAmount { get; set; }

    public bool ShowOnlyReturns { get; set; }

    public bool ShowOnlyMisc { get; set; }

    public bool ExcludeNotTrackable { get; set; }

    public string CustomerPO { get; set; }

    public string Description { get; set; }

    public decimal? ItemPriceFrom { get; set; }

    public decimal? ItemPriceTo { get; set; }

    /// <summary>
    /// A switch beside the base filter's date values.
    /// </summary>
    public bool IgnoreDates { get; set; }
    public string ItemName { get; set; }
    public string CustomerName { get; set; }
    public bool HideExcludeItems { get; set; }
    
    /// <summary>
    /// JsonIgnore keeps this and ItemIds below out of Newtonsoft JSON, so both are filled in code
    /// and not carried through JSON.
    /// </summary>
    [JsonIgnore]
    public CustomerNameType CustomerNameType { get; set; }
    [JsonIgnore]
    public IList<long> ItemIds { get; set; }
    public GroupByReports? GroupBy { get; set; }
    public long? VendorId { get; set; }

    public long? CreatedBy { get; set; }
}
