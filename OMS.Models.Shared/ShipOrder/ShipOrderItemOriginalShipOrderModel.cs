/*
 * Ties a ship order item, its ship order and its sale order to an original ship order, along with
 * that order's status and bucket.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderItemOriginalShipOrderModel
{
    public long SaleOrderId { get; set; }

    public long ShipOrderItemId { get; set; }

    public long ShipOrderId { get; set; }

    public long OriginalShipOrderId { get; set; }

    public ShipOrderStatus OriginalShipOrderStatus { get; set; }

    public ShipOrderBucket OriginalShipOrderBucketStatus { get; set; }
}
