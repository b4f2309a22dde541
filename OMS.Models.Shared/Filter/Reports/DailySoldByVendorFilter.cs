/*
 * Carries the settings for the daily sold-by-vendor report, including date, vendor and item id
 * records and an export switch. Copy builds a new filter from a set of these values.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.SqlTypes;

namespace OMS.Models.Shared.Filter.Reports;

public class DailySoldByVendorFilter : BaseReportFilter
{
    public IList<DateVendorItemIdModel> DateVendorItemIds { get; set; }
    public long? ItemId { get; set; }
    public string Description { get; set; }
    public long? VendorId { get; set; }
    public IList<long> CategoryIds { get; set; }
    public bool IsExport { get; set; }

    /// <summary>
    /// The copy takes the date range, item, vendor, category, paging, ordering, query and update
    /// range. DateVendorItemIds and CategoryIds are the source's own list instances, so changing a
    /// list through one filter changes it in the other.
    /// </summary>
    public DailySoldByVendorFilter Copy()
    {
        return new DailySoldByVendorFilter
        {
            DateFrom = DateFrom,
            DateTo = DateTo,
            Description = Description,
            ItemId = ItemId,
            VendorId = VendorId,
            CategoryIds = CategoryIds,
            Take = Take,
            OrderBy = OrderBy,
            IsExtendedSearch = IsExtendedSearch,
            OrderDirection = OrderDirection,
            Query = Query,
            Skip = Skip,
            UpdatedFrom = UpdatedFrom,
            UpdatedTo = UpdatedTo,
            DateVendorItemIds = DateVendorItemIds,
        };
    }
}
