using Newtonsoft.Json;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.OrderAllocationInfo
{
    /// <summary>
    /// Request to resolve allocation for one order item. ItemReceiptItemId and PurchaseOrderItemId
    /// are not read from or written to JSON.
    /// </summary>
    public class ResolveItemAllocationInfo
    {
        /// <summary>
        /// Order Id 
        /// </summary>
        public long? OrderId { get; set; }
        /// <summary>
        /// Order type
        /// </summary>
        public BusinessObjectType OrderType { get; set; }
        /// <summary>
        /// OrderItem id
        /// </summary>
        public long? OrderItemId { get; set; }

        /// <summary>
        /// Sale Order Item id
        /// </summary>
        public long? SaleOrderItemId { get; set; }

        /// <summary>
        /// Qty
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Over Location Qty
        /// </summary>
        public decimal OverLocationQty { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Warehouse Id
        /// </summary>
        public long? WarehouseId { get; set; }

        /// <summary>
        /// Item Receipt Item Id
        /// </summary>
        [JsonIgnore]
        public long? ItemReceiptItemId { get; set; }

        /// <summary>
        /// Purchase Order Item Id
        /// </summary>
        [JsonIgnore]
        public long? PurchaseOrderItemId { get; set; }
    }
}
