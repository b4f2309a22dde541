/*
 * Asks to receive a pick-up sale order, optionally shipping it automatically.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class ReceiveAndShipPickUpSaleOrderContract
    {
        public long? SaleOrderId { get; set; }
        public bool AutoShip { get; set; }
    }
}
