/*
 * Carries the starting filters for the sales by item detail report: an optional date range, item,
 * order and bill numbers, dictionary lists for classes, brands, categories, sizes, colors and
 * departments, customer, rep, warehouse, channel, vendor and creator filters, and display flags
 * for cost, commission, paid status and excluded items.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Reports.SalesByReports;

public class SalesByItemDetailReportInitModel
{
    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public long? ItemId { get; set; }

    public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }

    public IList<long> ItemClasses { get; set; }

    public IList<long> Brands { get; set; }

    public IList<long> Categories { get; set; }

    /// <summary>
    /// Sizes and SizeIds, like Colors and ColorIds further down, are separate lists of the same
    /// type.
    /// </summary>
    public IList<long> Sizes { get; set; }

    public IList<long> Colors { get; set; }

    public IList<long> Departments { get; set; }

    public IList<long> CustomerTypes { get; set; }

    public IList<long> SizeIds { get; set; }

    public IList<long> ColorIds { get; set; }

    public IList<long> SalesRepIds { get; set; }

    public IList<long> AltSalesRepIds { get; set; }

    public bool ShowCost { get; set; }

    public bool OnlyItemsWithNotZeroQty { get; set; }

    public bool ExcludeInReview { get; set; }

    public bool IncludeProforma { get; set; }

    public bool ShowPaidOnly { get; set; }

    public bool ShowUnpaidOnly { get; set; }

    public string OrderNumber { get; set; }

    public string BillNumber { get; set; }

    public bool IncludeAllBrands { get; set; }

    public bool IncludeAllCategories { get; set; }

    public bool IncludeAllItemClasses { get; set; }

    /// <summary>
    /// The customer is given both as a nullable id and as a display name.
    /// </summary>
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }

    public bool ShowCommission { get; set; }

    /// <summary>
    /// A single nullable WarehouseId sits beside the WarehouseIds list.
    /// </summary>
    public long? WarehouseId { get; set; }

    public IList<long> WarehouseIds { get; set; }

    public IList<long> ChannelIds { get; set; }

    /// <summary>
    /// ExcludeChannels is a flag kept separate from the ChannelIds list.
    /// </summary>
    public bool ExcludeChannels { get; set; }

    public bool IgnoreDates { get; set; }

    public bool HideExcludeItems { get; set; }

    public long? VendorId { get; set; }

    public long? CreatedById { get; set; }
}
