/*
 * Extends VendorBaseFilter with a list-form flag and a warehouse id, and adds a factory that
 * builds the filter from a NameFilter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Vendor;

public class SearchVendorLinkedToSltFilter : VendorBaseFilter
{
    public bool ForListForm { get; set; }
    /// <summary>
    /// Integration and non-inventory items can be procured outside of the specific warehouse
    /// </summary>
    public long? WarehouseId { get; set; }
    /// <summary>
    /// Copies Name, Query, paging and ordering from the source and sets ActiveState and the
    /// optional arguments. LoadVendorCode, ExcludeRestricted, ExcludeHidedFromPurchasing and
    /// SkipIds keep their defaults. A null filter throws NullReferenceException because its members
    /// are read directly.
    /// </summary>
    public static SearchVendorLinkedToSltFilter FromNameFilter(NameFilter filter, ActiveState activeState, long? vendorTypeId = null, long? warehouseId = null, bool forListForm = false)
    {
        return new SearchVendorLinkedToSltFilter
        {
            ActiveState = activeState,
            Name = filter.Name,
            Take = filter.Take,
            Query = filter.Query,
            VendorTypeId = vendorTypeId,
            WarehouseId = warehouseId,
            ForListForm = forListForm,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Skip = filter.Skip
        };
    }
}
