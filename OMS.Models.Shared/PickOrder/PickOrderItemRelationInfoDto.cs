/*
 * Flattens one allocation of a pick order item into a single row: warehouse, customer, item and
 * unit of measure, the ship order item and its ship order, an optional sale or transfer order, the
 * inventory location, and the allocated and in-stock quantities. The only logic is SourceOrder,
 * which derives one reference to the originating order from the optional sale and transfer fields.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemRelationInfoDto : IdModel, IUnitOfMeasured
    {
        public long WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public string CustomerName { get; set; }

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public ItemType ItemType { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public long ShipOrderItemId { get; set; }

        public decimal ShipOrderItemQty { get; set; }

        public long ShipOrderId { get; set; }

        public string ShipOrderNumber { get; set; }

        public long? SaleOrderId { get; set; }

        public string SaleOrderNumber { get; set; }

        public long? TransferOrderId { get; set; }

        public string TransferOrderNumber { get; set; }

        public long InventoryLocationId { get; set; }

        public string InventoryLocationName { get; set; }

        public decimal AllocatedQty { get; set; }

        public decimal AvailableQtyInStock { get; set; }

        /// <summary>
        /// Because of JsonIgnore it is left out of JSON, and it is rebuilt as a new NameDto on
        /// every read. A sale order takes priority: with SaleOrderId 5 and TransferOrderId 7 it
        /// returns the sale order. With neither id set it returns null, so callers must handle a
        /// missing source.
        /// </summary>
        [JsonIgnore]
        public NameDto SourceOrder
        {
            get
            {
                if (SaleOrderId.HasValue)
                {
                    return new NameDto(SaleOrderId, SaleOrderNumber, BusinessObjectType.SaleOrder);
                }
                else if (TransferOrderId.HasValue)
                {
                    return new NameDto(TransferOrderId, TransferOrderNumber, BusinessObjectType.TransferOrder);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
