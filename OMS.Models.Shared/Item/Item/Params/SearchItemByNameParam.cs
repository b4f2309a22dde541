/*
 * Extends the name filter for searching items by name. It adds switches for group and assembly
 * items, an optional item type, a unit-of-measure context and a warehouse, and flags for list-form
 * use, extra info and inactive items.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.Item.Params;

public class SearchItemByNameParam : NameFilter
{
    public bool IncludeGroups { get; set; }
    public bool IncludeAssemblyItems { get; set; }
    public ItemType? ItemType { get; set; }
    public UnitOfMeasureBusinessObjectType? UnitOfMeasureBusinessObjectType { get; set; }
    public long? WarehouseId { get; set; }

    public bool ForListForm { get; set; }

    public bool LoadAdditionalInfo { get; set; }
    public bool SearchInactiveItem { get; set; }
}
