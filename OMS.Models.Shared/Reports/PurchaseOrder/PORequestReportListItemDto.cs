/*
 * Describes one line of the purchase order request report: a request of a given type, raised from
 * a source document named by id, number, type and a NameDto. The row also carries the vendor,
 * item, description, quantity, cost, order and total amounts, and warehouse.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System;

namespace OMS.Models.Shared.Reports.PurchaseOrder
{
    public class PORequestReportListItemDto
        : BaseDto
    {
        // Basic properties
        public PurchaseOrderRequestType RequestType { get; set; }
        public DateTime? Date { get; set; }
        public long? SourceId { get; set; }
        public string? SourceNumber { get; set; }
        public BusinessObjectType SourceType { get; set; }
        public NameDto? Source { get; set; }
        // Display properties
        public long? VendorId { get; set; }
        public string? VendorName { get; set; }
        public long? ItemId { get; set; }
        public string? ItemName { get; set; }
        public string? Description { get; set; }
        public decimal ItemQty { get; set; }
        /// <summary>
        /// ItemCost is nullable, unlike ItemQty and the two amounts, so a row can carry a quantity
        /// with no cost.
        /// </summary>
        public decimal? ItemCost { get; set; }
        public decimal OrderAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public long? WarehouseId { get; set; }
        public string? WarehouseName { get; set; }
    }
}
