using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.OrderAllocationInfo
{
    /// <summary>
    /// One allocation line linking a request such as a purchase or transfer order to an order item.
    /// Qty fields use UnitOfMeasure, while the OrderItem fields use OrderItemUomId.
    /// </summary>
    public class OrderAllocationInfoItemDto : BaseDto, IUomOrderAllocationInfoItem
    {
        /// <summary>
        /// Request Type
        /// </summary>
        public BusinessObjectType RequestType { get; set; }

        /// <summary>
        /// Request received qty
        /// </summary>
        public decimal RequestReceivedQty { get; set; }

        /// <summary>
        /// Order Id
        /// </summary>
        public long? OrderId { get; set; }

        /// <summary>
        /// Image Id
        /// </summary>
        public long? ImageId { get; set; }

        /// <summary>
        /// Sale Order/Invoice/SaleOrderMemo/Purchase Order/Transfer Order Number
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Sale Order Item Id
        /// </summary>
        public long? SaleOrderItemId { get; set; }

        /// <summary>
        /// Sale Order item rate
        /// </summary>
        public decimal? SaleOrderItemRate { get; set; }

        /// <summary>
        /// Sale Order item discount rate
        /// </summary>
        public decimal SaleOrderItemDiscountRate { get; set; }

        /// <summary>
        /// Sale Order item UoM
        /// </summary>
        public long? SaleOrderItemUomId { get; set; }

        /// <summary>
        /// Has Linked Expenses
        /// </summary>
        public bool HasLinkedExpenses { get; set; }

        /// <summary>
        /// Order Type
        /// </summary>
        public BusinessObjectType OrderType { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Item Name
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Item Type
        /// </summary>
        public ItemType ItemType { get; set; }

        /// <summary>
        /// Item Id
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Manufacturer Part Number
        /// </summary>
        public string ManufacturerPartNumber { get; set; }

        /// <summary>
        /// Customer name
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Sale Order full customer name
        /// </summary>
        public string FullCustomerName { get; set; }

        /// <summary>
        /// Purchase order id
        /// </summary>
        public long PurchaseOrderId { get; set; }

        /// <summary>
        /// Sale Order PO Number
        /// </summary>
        public string PONumber { get; set; }

        /// <summary>
        /// Reserved to stock Qty
        /// </summary>
        public decimal? ReservedToStockQty { get; set; }

        #region Order item info

        /// <summary>
        /// Sale Order Item Id
        /// </summary>
        public long? OrderItemId { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        public BusinessObjectType OrderItemType { get; set; }

        /// <summary>
        /// Order qty
        /// </summary>
        public decimal OrderItemQty { get; set; }

        /// <summary>
        /// Order uom id
        /// </summary>
        public long? OrderItemUomId { get; set; }

        /// <summary>
        /// Qty
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Qty received
        /// </summary>
        public decimal? QtyReceived { get; set; }

        /// <summary>
        /// Qty ordered
        /// </summary>
        public decimal? QtyOrdered { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Unit Of Measure Dto
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// UoM abbreviation
        /// </summary>
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

        /// <summary>
        /// Warehouse Id
        /// </summary>
        public long? WarehouseId { get; set; }

        /// <summary>
        /// Warehouse Name
        /// </summary>
        public string WarehouseName { get; set; }

        /// <summary>
        /// Notes
        /// </summary>
        public IList<OrderNoteDto> Notes { get; set; }

        /// <summary>
        /// Purchase Order item status
        /// </summary>
        public PurchaseOrderItemStatus? PurchaseOrderItemStatus { get; set; }

        /// <summary>
        /// Transfer Order item status
        /// </summary>
        public TransferOrderItemStatus? TransferOrderItemStatus { get; set; }

        /// <summary>
        /// Is to stock location
        /// </summary>
        public bool IsToStockLocation { get; set; }

        /// <summary>
        /// Order Item Index
        /// </summary>
        public int OrderItemIndex { get; set; }

        #endregion

        /// <summary>
        /// Allocated qty
        /// </summary>
        public decimal AllocatedQty { get; set; }
        /// <summary>
        /// Received qty
        /// </summary>
        public decimal ReceivedQty { get; set; }

        /// <summary>
        /// Inventory Location Name
        /// </summary>
        public string InventoryLocationName { get; set; }
    }
}
