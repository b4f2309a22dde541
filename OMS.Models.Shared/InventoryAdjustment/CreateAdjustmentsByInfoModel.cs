/*
 * Pairs an optional warehouse id with a list of item inventory info entries.
 */
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Warehouse;

namespace OMS.Models.Shared.InventoryAdjustment;

public class CreateAdjustmentsByInfoModel
{
    public long? WarehouseId { get; set; }

    public IList<ItemInventoryInfoDto> Info { get; set; }
}
