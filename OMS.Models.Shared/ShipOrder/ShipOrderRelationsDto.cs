/*
 * Links a ship order to its customer, its sale or transfer order, and its bucket and status.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderRelationsDto
{
    public long? CustomerId { get; set; }

    public long? SaleOrderId { get; set; }

    public long? ShipOrderId { get; set; }

    public ShipOrderBucket Bucket { get; set; }

    public ShipOrderStatus Status { get; set; }

    public long? TransferOrderId { get; set; }
}
