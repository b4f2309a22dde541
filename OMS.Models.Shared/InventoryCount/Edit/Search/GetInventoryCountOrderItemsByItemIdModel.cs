/*
 * Adds one warehouse to the inherited id list for an item-based row lookup.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.InventoryCount.Edit.Search
{
    public class GetInventoryCountOrderItemsByItemIdModel : IdsModel
    {
        public long WarehouseId { get; set; }
    }
}
