/*
 * Vendor lookup filter on NameFilter that adds active state, vendor type, vendor-code loading, two
 * exclusion flags and ids to omit. Two static factories build it from a NameFilter: one delegates
 * to the generic GetFilter helper, and the other copies name, query, paging and ordering field by
 * field and takes the remaining options as arguments.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Vendor;

public class VendorBaseFilter : NameFilter, IVendorCodeFilter
{
    /// <summary>
    /// A vendor filter carrying the name and paging of the given name filter.
    /// </summary>
    public static VendorBaseFilter FromNameFilter(NameFilter filter) => GetFilter<VendorBaseFilter>(filter);

    /// <summary>
    /// An instance created with new holds the enum's zero value here unless set, whereas the
    /// field-by-field factory below defaults to ActiveState.Active.
    /// </summary>
    public ActiveState ActiveState { get; set; }

    public long? VendorTypeId { get; set; }

    public bool LoadVendorCode { get; set; }
    public bool ExcludeRestricted { get; set; }
    public bool ExcludeHidedFromPurchasing { get; set; }

    /// <summary>
    /// Omit vendors with IDs
    /// </summary>
    public IList<long> SkipIds { get; set; }

    /// <summary>
    /// With only a filter passed, the result has ActiveState.Active, null SkipIds and VendorTypeId,
    /// and both exclusion flags false. LoadVendorCode is never set here, so it stays false.
    /// </summary>
    public static VendorBaseFilter FromNameFilter(NameFilter filter, ActiveState activeState = ActiveState.Active, IList<long> skipIds = null, long? vendorTypeId = null, bool excludeRestricted = false, bool excludeHidedFromPurchasing = false) =>
        new()
        {
            ActiveState = activeState,
            Name = filter.Name,
            Take = filter.Take,
            Query = filter.Query,
            VendorTypeId = vendorTypeId,
            ExcludeRestricted = excludeRestricted,
            ExcludeHidedFromPurchasing = excludeHidedFromPurchasing,
            SkipIds = skipIds,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Skip = filter.Skip
        };
}
