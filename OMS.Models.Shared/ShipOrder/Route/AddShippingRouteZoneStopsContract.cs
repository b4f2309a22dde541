/*
 * Request to add the stops of zone ZoneId to route RouteId at an optional Index.
 */
namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddShippingRouteZoneStopsContract
    {
        public long RouteId { get; set; }
        public long ZoneId { get; set; }
        public decimal? Index { get; set; }
    }
}
