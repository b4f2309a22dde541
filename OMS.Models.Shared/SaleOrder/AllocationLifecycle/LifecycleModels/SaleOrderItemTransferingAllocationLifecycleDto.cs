/*
 * One transfer allocation for a sale order item: the row's own id, number, quantity and date, the
 * linked transfer order's id, number, date and status, and item receipt details held as strings.
 */
using System;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemTransferingAllocationLifecycleDto
    {
        public long? SaleOrderItemId { get; set; }
        public long? Id { get; set; }

        public string Number { get; set; }

        /// <summary>
        /// Qty and Date are nullable, as in the purchasing row.
        /// </summary>
        public decimal? Qty { get; set; }

        public String UnitOfMeasure { get; set; }


        public DateTime? Date { get; set; }

        /// <summary>
        /// Nullable, so a row may carry no transfer order id.
        /// </summary>
        public long? TransferOrderId { get; set; }
        /// <summary>
        /// Transfer order number
        /// </summary>
        public string TransferOrderNumber { get; set; }
        /// <summary>
        /// Transfer order date
        /// </summary>
        public DateTime? TransferOrderDate { get; set; }

        /// <summary>
        /// Status of the transfer order
        /// </summary>
        public TransferOrderStatus TransferOrderStatus { get; set; }

        /// <summary>
        /// Receipt ids, numbers, dates, statuses, both quantity fields and users each come as one
        /// string rather than a list.
        /// </summary>
        public string ItemReceiptIds { get; set; }

        public string ItemReceiptNumbers { get; set; }

        public string ItemReceiptDates { get; set; }

        public string ItemReceiptStatuses { get; set; }

        public string ItemReceiptReceivedQtys { get; set; }

        public string ItemReceiptQtys { get; set; }

        public string ItemReceiptUsers { get; set; }
    }

}
