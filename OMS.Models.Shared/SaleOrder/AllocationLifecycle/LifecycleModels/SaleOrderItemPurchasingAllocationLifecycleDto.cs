/*
 * One purchasing allocation for a sale order item: quantity and unit, purchase order requests, the
 * purchase order with its status, vendor and warehouse, and linked Slt and item receipt records.
 * Each related record set comes as separate strings for ids, numbers, dates and statuses rather
 * than as lists.
 */
using System;
using System.Text.Json.Serialization;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemPurchasingAllocationLifecycleDto
    {
        public long? SaleOrderItemId { get; set; }
        /// <summary>
        /// Qty and Date are nullable here, unlike in the production and shipping rows.
        /// </summary>
        public decimal? Qty { get; set; }
        public String UnitOfMeasure { get; set; }
        public string PurchaseOrderRequestIds { get; set; }
        public string PurchaseOrderRequestNumbers { get; set; }
        public string PurchaseOrderRequestDates { get; set; }

        public long? Id { get; set; }
        public string Number { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// A non-nullable enum, so it holds the zero member until set.
        /// </summary>
        public PurchaseOrderStatus Status { get; set; }
        public string VendorName { get; set; }
        public string WarehouseName { get; set; }
        public string SltIds { get; set; }
        public string SltNumbers { get; set; }
        public string SltDates { get; set; }
        public string SltStatuses { get; set; }
        public string ItemReceiptIds { get; set; }
        public string ItemReceiptNumbers { get; set; }
        public string ItemReceiptDates { get; set; }
        public string ItemReceiptStatuses { get; set; }
        public string ItemReceiptReceivedQtys { get; set; }
        public string ItemReceiptQtys { get; set; }
        public string ItemReceiptUsers { get; set; }


    }

}
