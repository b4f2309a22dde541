/*
 * Filters item sets by name, an optional item type, a configured-only switch and active state.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Filters;

public class ItemSetFilter : NameFilter
{
    public ItemType? ItemType { get; set; }

    public bool OnlyConfiguredSets { get; set; }

    public ActiveState ActiveState { get; set; }
}
