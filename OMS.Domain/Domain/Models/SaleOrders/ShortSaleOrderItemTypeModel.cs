/*
 * Describes one order line compactly by item, quantity, unit and allocation type. The order and
 * line ids are nullable, while ItemId and UniqueId always hold a value.
 */
using System;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Domain.Models.SaleOrders
{
    public class ShortSaleOrderItemTypeModel
    {
        public long? SaleOrderId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public long ItemId { get; set; }

        public decimal Ordered { get; set; }
        
        public decimal? IncreasedQty { get; set; }
        
        public long? UnitOfMeasureId { get; set; }

        public Guid UniqueId { get; set; }
        
        public SaleOrderAllocationManagementAllocationType AllocationType { get; set; }
        
        public bool IsDropShip { get; set; }

        public bool IsProcessed { get; set; }
    }
}
