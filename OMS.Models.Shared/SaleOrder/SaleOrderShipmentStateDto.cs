/*
 * Gives a sale order's ship order bucket and its actual ship date, which is nullable.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderShipmentStateDto
{
    public long SaleOrderId { get; set; }
    public ShipOrderBucket Bucket { get; set; }
    public DateTime? ActualShipDate { get; set; }
}
