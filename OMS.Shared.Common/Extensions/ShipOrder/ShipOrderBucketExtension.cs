/*
 * Treats a ship order bucket as completed only when it is Completed or PickedUp.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Shared.Common.Extensions.ShipOrder
{
    public static class ShipOrderBucketExtension
    {
        public static bool IsCompleted(this ShipOrderBucket bucket)
        {
            return bucket is ShipOrderBucket.Completed or ShipOrderBucket.PickedUp;
        }
    }
}
