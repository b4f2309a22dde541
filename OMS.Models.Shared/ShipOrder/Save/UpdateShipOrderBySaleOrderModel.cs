/*
 * Values applied to ship order Id from sale order SaleOrderId: an optional driver, the actual ship
 * date and the shipment date.
 */
using System;

namespace OMS.Models.Shared.ShipOrder.Save
{
    public class UpdateShipOrderBySaleOrderModel
    {
        public long Id { get; set; }
        public long SaleOrderId { get; set; }
        public long? DriverId { get; set; }
        public DateTime? ActualShipDate { get; set; }
        public DateTime? ShipmentDate { get; set; }
    }
}
