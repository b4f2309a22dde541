/*
 * An order held back from routing, with its sale and ship order ids, number and customer, and
 * whether shipping payment or a credit hold applies.
 */
namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteHeldOrderDto
    {
        public long? SaleOrderId { get; set; }
        public long? ShipOrderId { get; set; }
        public string OrderNumber { get; set; }
        public string CustomerName { get; set; }
        public bool ShippingPaymentRequired { get; set; }
        public bool CreditHeld { get; set; }
    }
}
