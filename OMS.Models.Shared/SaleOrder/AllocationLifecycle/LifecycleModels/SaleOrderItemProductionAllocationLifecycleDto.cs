/*
 * One production allocation for a sale order item: number, date, quantity and unit, scheduled
 * quantity and date, warehouse, completed and in-process production quantities and production
 * date. Item receipt ids, numbers, dates, statuses, quantities and users are each held as one
 * string, not as lists.
 */
using System;
using System.Text.Json.Serialization;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemProductionAllocationLifecycleDto
    {
        public long? SaleOrderItemId { get; set; }

        public long? Id { get; set; }

        public string Number { get; set; }
        public DateTime Date { get; set; }

        public decimal Qty { get; set; }

        public String UnitOfMeasure { get; set; }

        public decimal ScheduledQty { get; set; }

        /// <summary>
        /// ScheduleDate and ProductionDate are nullable, while Date is not.
        /// </summary>
        public DateTime? ScheduleDate { get; set; }

        public string WarehouseName { get; set; }

        public decimal CompletedProductionQty { get; set; }

        public decimal InProcessProductionQty { get; set; }

        public DateTime? ProductionDate { get; set; }

        public string ItemReceiptIds { get; set; }

        public string ItemReceiptNumbers { get; set; }

        public string ItemReceiptDates { get; set; }

        public string ItemReceiptStatuses { get; set; }

        public string ItemReceiptReceivedQtys { get; set; }

        public string ItemReceiptQtys { get; set; }

        public string ItemReceiptUsers { get; set; }


    }
}
