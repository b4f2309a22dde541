/*
 * Search text and an optional current route, used for finding zones that can be routed.
 */
namespace OMS.Models.Shared.ShipOrder.Route
{
    public class SearchShippingRouteRouteableZonesContract
    {
        public string Input { get; set; }
        public long? CurrentRouteId { get; set; }
    }
}
