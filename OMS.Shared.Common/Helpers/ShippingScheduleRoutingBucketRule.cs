using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Pure rule for the Routing buckets: a shipment row belongs to UnScheduled when its
/// shipping route is waiting for pickup (NeedsPickup); when scheduled for pickup it belongs
/// to InTransit if the route status is InTransit, otherwise to Scheduled. Any other pickup
/// stage has no routing bucket.
/// </summary>
public class ShippingScheduleRoutingBucketRule
{
    public ShipOrderSchedulingBucket? BucketFor(RoutePickupStage? pickupStage, ShippingRouteStatus? routeStatus)
    {
        if (pickupStage == RoutePickupStage.ScheduledForPickup)
        {
            return routeStatus == ShippingRouteStatus.InTransit
                ? ShipOrderSchedulingBucket.InTransit
                : ShipOrderSchedulingBucket.Scheduled;
        }

        // Any pickup stage other than these two, including null, has no bucket.
        return pickupStage == RoutePickupStage.NeedsPickup
            ? ShipOrderSchedulingBucket.UnScheduled
            : null;
    }

    public bool CanContainRoutingRows(ShipOrderSchedulingBucket bucket)
    {
        // All is listed because it includes every bucket that can hold routing rows.
        return bucket == ShipOrderSchedulingBucket.All
               || bucket == ShipOrderSchedulingBucket.UnScheduled
               || bucket == ShipOrderSchedulingBucket.Scheduled
               || bucket == ShipOrderSchedulingBucket.InTransit;
    }
}
