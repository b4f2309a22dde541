/*
 * Links one sale order to one ship order by id and number; only the ship order's customer id is
 * nullable.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderShipOrderModel
{
    public long SaleOrderId { get; set; }
    public string SONumber { get; set; }
    public string CustomerPO { get; set; }
    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public long? ShipOrderCustomerId { get; set; }
}
