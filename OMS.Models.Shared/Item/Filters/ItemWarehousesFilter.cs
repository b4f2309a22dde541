/*
 * Names one item by a required id, together with the warehouses to check.
 */
namespace OMS.Models.Shared.Item.Filters;

public class ItemWarehousesFilter
{
    public long ItemId { get; set; }
    
    public IList<long> WarehouseIds { get; set; }
}
