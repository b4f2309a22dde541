/*
 * Filters set items by name, item and set id lists, short dimension filters, and an optional
 * three-state flag.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Item.Filters;

public class ItemSetItemFilter : NameFilter
{
    public IList<long> Ids { get; set; }
    public IList<long> ItemSetIds { get; set; }
    public IList<OMS.Models.Shared.Filter.ShortDimensionFilterModel> Dimensions { get; set; }
    public bool? IsShowInMarkeredRequests { get; set; }
}
