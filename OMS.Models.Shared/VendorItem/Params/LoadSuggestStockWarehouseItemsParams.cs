/*
 * Warehouse ids, item ids and an optional vendor for suggested stock loading.
 */
namespace OMS.Models.Shared.VendorItem.Params;

public class LoadSuggestStockWarehouseItemsParams
{
    public long[] WarehouseIds { get; set; }
    public long[] ItemIds { get; set; }
    public long? VendorId { get; set; }
}
