/*
 * Inputs for suggesting purchase orders: target and preferred locations, vendors, items, forecast
 * and sales date ranges, a split range, lead time, an extra percent and calculation switches.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.PurchaseOrders;

public class SuggestPurchaseOrderSettingsModel
{
    public NameDto[] SelectedLocationsTo { get; set; }

    public NameDto PreferredLocationFrom { get; set; }

    public VendorListDto Vendor { get; set; }

    public long[] VendorIds { get; set; }

    public long[] ItemIds { get; set; }

    public DateRange ForecastDateRange { get; set; }

    public SuggestPurchaseOrderSplitDateRanges SplitDateRange { get; set; }

    public int? LeadTime { get; set; }

    public DateRange SalesDateRange { get; set; }

    public DateRange SalesDate2Range { get; set; }

    public decimal? AdditionalPercent { get; set; }

    public bool CalculateIncludingSafetyStock { get; set; }

    public bool NotGroupByWarehouses { get; set; }

    public bool ExcludeRequests { get; set; }

    /// <summary>
    /// The only member with a non-default start value: it begins true, while the other bools begin
    /// false.
    /// </summary>
    public bool CalculateProcessSaleOrder { get; set; } = true;
}
