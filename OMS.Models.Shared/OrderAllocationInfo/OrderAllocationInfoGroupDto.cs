using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.OrderAllocationInfo
{
    /// <summary>
    /// One order item with its allocation lines. All quantities are in UnitOfMeasure.
    /// </summary>
    public class OrderAllocationInfoGroupDto : IUnitOfMeasured
    {
        public string ItemName { get; set; }
        public long ItemId { get; set; }
        public ItemType ItemType { get; set; }
        public long? ImageId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Order item id
        /// </summary>
        public long? OrderItemId { get; set; }
        /// <summary>
        /// Order type
        /// </summary>
        public BusinessObjectType OrderItemType { get; set; }
        /// <summary>
        /// Order source type
        /// </summary>
        public BusinessObjectType OrderSourceType { get; set; }
        /// <summary>
        /// Order source id
        /// </summary>
        public long? OrderSourceId { get; set; }
        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Unit Of Measure Dto
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        
        /// <summary>
        /// Unit Of Measure Abbreviation
        /// </summary>
        [JsonIgnore]
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

        /// <summary>
        /// Qty
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// Qty received
        /// </summary>
        public decimal ReceivedQty { get; set; }

        /// <summary>
        /// Allocated qty
        /// </summary>
        public decimal AllocatedQty { get; set; }

        /// <summary>
        /// Qty ordered
        /// </summary>
        public decimal? OrderedQty { get; set; }

        /// <summary>
        /// Total Units
        /// </summary>
        public decimal? TotalUnits { get; set; }

        /// <summary>
        /// Reserved to stock Qty
        /// </summary>
        public decimal? ReservedToStockQty { get; set; }

        /// <summary>
        /// Sale Order item id
        /// </summary>
        public long? SaleOrderItemId { get; set; }
        
        /// <summary>
        /// Manufacturer Part Number
        /// </summary>
        public string ManufacturerPartNumber { get; set; }

        /// <summary>
        /// Purchase Order item status
        /// </summary>
        public PurchaseOrderItemStatus? PurchaseOrderItemStatus { get; set; }

        /// <summary>
        /// Allocation lines grouped under this order item.
        /// </summary>
        public IList<OrderAllocationInfoItemDto> Items { get; set; }
        /// <summary>
        /// Order Item Index
        /// </summary>
        public int OrderItemIndex { get; set; }
    }
}
