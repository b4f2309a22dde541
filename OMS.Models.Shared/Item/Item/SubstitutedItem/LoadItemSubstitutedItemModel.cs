/*
 * Requests the substituted items of one item, with optional price level, unit-of-measure context,
 * customer and warehouse, and a flag to load child info.
 */
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.Item.SubstitutedItem;

public class LoadItemSubstitutedItemModel
{
    public long ItemId { get; set; }
    public bool LoadChildInfo { get; set; }
    public PriceLevelType? PriceLevelType { get; set; }
    public UnitOfMeasureBusinessObjectType? UnitOfMeasureBusinessObjectType { get; set; }
    public long? CustomerId { get; set; }
    public long? WarehouseId { get; set; }
}
