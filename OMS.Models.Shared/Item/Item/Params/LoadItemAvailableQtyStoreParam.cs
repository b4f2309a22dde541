/*
 * Requests available quantities where each item carries its own optional warehouse and unit of
 * measure. The two exclusion flags apply to every item. Items starts as an empty list.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class LoadItemAvailableQtyStoreParam
{
    public bool ExcludeDamaged { get; set; }
    public bool ExcludeStorageLocations { get; set; }
    public IList<LoadItemAvailableQtyStoreParamItem> Items { get; set; } = new List<LoadItemAvailableQtyStoreParamItem>();
}

public class LoadItemAvailableQtyStoreParamItem
{
    public long ItemId { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
}
