/*
 * Pairs a sale order id with a ship order id; both are optional.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderSaleOrderIdModel
{
    public long? SaleOrderId { get; set; }

    public long? ShipOrderId { get; set; }
}
