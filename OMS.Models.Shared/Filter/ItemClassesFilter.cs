/*
 * Item class search criteria that is built either empty or from an existing name filter, whose
 * name, paging, ordering, update range and extended-search setting it copies.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class ItemClassesFilter : NameFilter
{
    public ItemClassesFilter() { }
    public ItemClassesFilter(NameFilter filter)
    {
        Name = filter.Name;
        Skip = filter.Skip;
        Take = filter.Take;
        OrderBy = filter.OrderBy;
        OrderDirection = filter.OrderDirection;
        UpdatedFrom= filter.UpdatedFrom;
        UpdatedTo = filter.UpdatedTo;
        IsExtendedSearch = filter.IsExtendedSearch;

        // These four flags are set false explicitly, which matches their bool defaults, so a
        // converted filter starts with every flag off whatever the source held.
        OnlyInKiosk = false;
        NeedImageUrl = false;
        ShowOnMarketplaceOnly = false;
        OnlyExcluded = false;
    }

    public bool OnlyInKiosk { get; set; }
    public bool NeedImageUrl { get; set; }
    public bool OnlyExcluded { get; set; }
    public bool ShowOnMarketplaceOnly { get; set; }
}
