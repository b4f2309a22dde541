/*
 * Holds the routing planning fields saved for a document: pickup stage, pickup tag name and color,
 * route id and route status.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Schedule.Shipping.Contracts;

/// <summary>
/// Savepoint DTO for routing planning fields.
/// </summary>
public class DocumentRoutingStateDto
{
    public RoutePickupStage? RoutePickupStage { get; set; }
    public string RoutePickupTagName { get; set; }
    public string RoutePickupTagColor { get; set; }
    public long? ShippingRouteId { get; set; }
    public ShippingRouteStatus? ShippingRouteStatus { get; set; }

    /// <summary>
    /// Has no setter; RoutePickupInTransitRule computes it on each read from the route id, route
    /// status and pickup stage.
    /// </summary>
    public bool IsRouteInTransit => RoutePickupInTransitRule.IsRouteInTransit(ShippingRouteId, ShippingRouteStatus, RoutePickupStage);
}
