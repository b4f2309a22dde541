/*
 * Ship order with an id, its status and the bucket it sits in.
 */
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Objects.ShipOrder;

public interface IShipOrderStatus : IIdModel
{
    ShipOrderStatus Status { get; set; }
    ShipOrderBucket Bucket { get; set; }
}
