/*
 * Narrows a name-based inventory adjustment search to an optional warehouse.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class InventoryAdjustmentFilter : NameFilter
    {
        public long? WarehouseId { get; set; }
    }
}
