/*
 * Holds a ship order's bucket and status together.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderShipStateDto
{
    public ShipOrderBucket Bucket { get; set; }

    public ShipOrderStatus Status { get; set; }
}
