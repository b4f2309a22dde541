/*
 * One shipping allocation for a sale order item: ship order number, status, dates, warehouse,
 * carrier and tracking number, plus pick order ids, numbers, statuses and dates each held as one
 * string.
 */
using System;
using System.Text.Json.Serialization;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemShippingAllocationLifecycleDto
    {
        public long? SaleOrderItemId { get; set; }
        public decimal Qty { get; set; }
        public String UnitOfMeasure { get; set; }


        public long? Id { get; set; }

        public string Number { get; set; }

        public ShipOrderStatus Status { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Nullable, while Date is a non-nullable DateTime.
        /// </summary>
        public DateTime? ShippingDate { get; set; }

        public string WarehouseName { get; set; }

        public string CarrierName { get; set; }

        public string TrackingNumber { get; set; }

        public string PickOrderIds { get; set; }
        public string PickOrderNumbers { get; set; }
        public string PickOrderStatuses { get; set; }
        public string PickOrderDates { get; set; }


    }
}
