/*
 * Asks for customer prices on one sale order, limited to the listed sale order items.
 */
namespace OMS.Quoting.Models.CustomerPrice
{
    public class GetCustomerPriceBySaleOrderModel
    {
        public long SaleOrderId { get; set; }

        public long[] SaleOrderItemIds { get; set; }
    }
}
