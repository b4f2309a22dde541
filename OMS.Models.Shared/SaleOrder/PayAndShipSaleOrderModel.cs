/*
 * Requests payment and shipment of one sale order. A flag lets the shipment go ahead for an order
 * on hold.
 */
using OMS.Models.Shared.Payment.Save;

namespace OMS.Models.Shared.SaleOrder
{
    public class PayAndShipSaleOrderModel
    {
        public long SaleOrderId { get; set; }
        public PaymentForOrderContract Payment { get; set; }
        public bool ForceShipHoldOrder { get; set; }
    }
}
