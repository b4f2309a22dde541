/*
 * Describes one sale order line as it appears in a list, with flattened order fields (number,
 * date, customer, warehouse) beside item, quantity, cost and stock figures. Map must be called
 * after SaleOrderId and SaleOrderNumber are set, because it builds the SaleOrder reference from
 * them. ToString joins the order number and item name for display.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderItemListDto : BaseDto, IUnitOfMeasured, IHaveOrderTags
    {
        public long? SaleOrderId { get; set; }

        /// <summary>
        /// The ship-order item the line shipped under, once it has shipped.
        /// </summary>
        public long? ShipOrderItemId { get; set; }
        public string SaleOrderNumber { get; set; }
        public NameDto SaleOrder { get; set; }
        public DateTime SalesOrderDate { get; set; }
        public string CustomerPO { get; set; }
        public SaleOrderStatus SaleOrderStatus { get; set; }
        public long? WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public decimal Qty { get; set; }
        public decimal ItemCost { get; set; }
        public decimal? DiscountRate { get; set; }
        public decimal ItemAmount { get; set; }

        /// <summary>
        /// Raw ids here and for CartonCBMRuleId are kept out of JSON; only the nested UnitOfMeasure
        /// and CartonCBMRule objects are serialized.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        [JsonIgnore]
        public long? CartonCBMRuleId { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }

        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }

        public SaleOrderItemStatus SaleOrderItemStatus { get; set; }

        public int? Index { get; set; }
        public bool IsProcessed { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public ItemType ItemType { get; set; }
        public PointOfSaleProcessingActionType PointOfSaleProcessingActionType { get; set; }
        public AllocationType AllocationType { get; set; }

        public decimal ShippedQty { get; set; }
        public decimal? LandedCostAmount { get; set; }
        public decimal ShippingAvailableQty { get; set; }
        public decimal AvailableInStock { get; set; }
        public bool IsDropShip { get; set; }
        public string ItemBarcode { get; set; }
        public IList<OrderItemInventoryLocationDto> InventoryLocations { get; set; }
        public IList<NameDto> Pallets { get; set; }
        public IList<OrderTagDto> Tags { get; set; }


        /// <summary>
        /// Replaces any existing SaleOrder value with a reference built from the flat id and number
        /// and tagged as a sale order, so values set before the call are overwritten and a null
        /// SaleOrderId carries through.
        /// </summary>
        public void Map()
        {
            SaleOrder =
                new NameDto
                {
                    Id = SaleOrderId,
                    Name = SaleOrderNumber,
                    BusinessObjectType = BusinessObjectType.SaleOrder
                };
        }

        /// <summary>
        /// A null order number or item name is written as empty text, so a line without an order
        /// number prints with a leading space.
        /// </summary>
        public override string ToString()
        {
            return $"{SaleOrderNumber} {ItemName}";
        }
    }
}
