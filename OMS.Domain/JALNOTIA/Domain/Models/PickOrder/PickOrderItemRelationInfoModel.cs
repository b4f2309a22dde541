/*
 * Describes one allocation row that links an item to a warehouse and inventory location and to the
 * ship, sale or transfer order it serves, with allocated and in-stock quantities. ItemId and
 * InventoryLocationId are plain longs that read 0 when unset, while ShipOrderItemId is null when
 * the row has no ship order item.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.PickOrder
{
    public class PickOrderItemRelationInfoModel : IdModel
    {
        public long WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public string CustomerName { get; set; }

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public ItemType ItemType { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public long? ShipOrderItemId { get; set; }

        public decimal ShipOrderItemQty { get; set; }

        public NameDto ShipOrder { get; set; }

        public NameDto SaleOrder { get; set; }

        public NameDto TransferOrder { get; set; }

        public long InventoryLocationId { get; set; }

        public string InventoryLocationName { get; set; }

        public decimal AllocatedQty { get; set; }

        public decimal AvailableQtyInStock { get; set; }
    }
}
