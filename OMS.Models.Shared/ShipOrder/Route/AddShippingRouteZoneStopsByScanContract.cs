/*
 * Request to add a zone's stops to route RouteId from a scanned Input, at an optional Index.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddShippingRouteZoneStopsByScanContract : BaseDto
    {
        public long RouteId { get; set; }
        public string Input { get; set; }
        public decimal? Index { get; set; }
    }
}
