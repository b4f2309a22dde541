/*
 * Requests available quantities for items, each id paired with an optional unit of measure id, in
 * one optional warehouse, with flags to exclude damaged stock and storage locations.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class LoadItemAvailableQtyParam
{
    public IList<KeyValuePair<long, long?>> IdsWithUom { get; set; }
    public long? WarehouseId { get; set; }
    public bool ExcludeDamaged { get; set; }
    public bool ExcludeStorageLocations { get; set; }
}
