/*
 * Pairs a ship-order scheduling bucket with an integer count.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Domain.Models.SaleOrders
{
    public class SaleOrderShipOrderBucketModel
    {
        public ShipOrderSchedulingBucket Bucket { get; set; }

        public int Count { get; set; }
    }
}
