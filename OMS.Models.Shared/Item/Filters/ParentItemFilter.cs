/*
 * Filters parent items by name, an optional child id and an item type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Filters;

public class ParentItemFilter : NameFilter
{
    public long? ChildId { get; set; }
    public ItemType? ItemType { get; set; }
}
