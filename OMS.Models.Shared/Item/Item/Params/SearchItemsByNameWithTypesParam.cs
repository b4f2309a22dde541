/*
 * Offers search options like SearchItemByNameParam, but takes a list of item types instead of one
 * and adds a vendor. The name filter is a member rather than a base class, and there is no
 * list-form flag.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.Item.Params;

public class SearchItemsByNameWithTypesParam
{
    public NameFilter Filter { get; set; }
    public bool IncludeGroups { get; set; }
    public bool IncludeAssemblyItems { get; set; }
    public long? VendorId { get; set; }
    public IList<ItemType> Types { get; set; }
    public UnitOfMeasureBusinessObjectType? UnitOfMeasureBusinessObjectType { get; set; }
    public long? WarehouseId { get; set; }

    public bool LoadAdditionalInfo { get; set; }
    public bool SearchInactiveItem { get; set; }
}
