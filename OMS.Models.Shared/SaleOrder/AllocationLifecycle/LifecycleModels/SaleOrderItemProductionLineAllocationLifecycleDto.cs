/*
 * One production line allocation for a sale order item: its number, date and quantity, the linked
 * work order's id, number, date, quantity, processed flag and warehouse, and item receipt details
 * each held as one string.
 */
using System;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemProductionLineAllocationLifecycleDto
    {
        public long? SaleOrderItemId { get; set; }

        public long? Id { get; set; }

        public string Number { get; set; }
        public DateTime Date { get; set; }

        public decimal Qty { get; set; }

        public String UnitOfMeasure { get; set; }

        public long? WorkOrderId { get; set; }

        public string WorkOrderNumber { get; set; }

        public DateTime? WorkOrderDate { get; set; }

        /// <summary>
        /// Nullable, unlike Qty, so a row may have no work order quantity.
        /// </summary>
        public decimal? WorkOrderQty { get; set; }

        public bool WorkOrderProcessed { get; set; }

        public string WorkOrderProductionWarehouse { get; set; }

        public string ItemReceiptIds { get; set; }

        public string ItemReceiptNumbers { get; set; }

        public string ItemReceiptStatuses { get; set; }

        public string ItemReceiptDates { get; set; }

        public string ItemReceiptReceivedQtys { get; set; }

        public string ItemReceiptQtys { get; set; }

        public string ItemReceiptUsers { get; set; }


    }
}
