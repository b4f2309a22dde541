using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Shared.Common.Helpers;

public static class RoutePickupInTransitRule
{
    /// <summary>
    /// A routed order is "InTransit" only when its route is InTransit AND pickup stage is
    /// ScheduledForPickup or PickedUp. NeedsPickup while InTransit is not InTransit.
    /// Defensive orphan (InTransit status + null shippingRouteId) is not InTransit.
    /// </summary>
    public static bool IsRouteInTransit(
        long? shippingRouteId,
        ShippingRouteStatus? routeStatus,
        RoutePickupStage? pickupStage)
    {
        // A route status of InTransit without a route id is not treated as in transit.
        if (shippingRouteId == null || routeStatus != ShippingRouteStatus.InTransit)
            return false;

        // NeedsPickup and a null stage both give false.
        return pickupStage == RoutePickupStage.ScheduledForPickup
            || pickupStage == RoutePickupStage.PickedUp;
    }
}
