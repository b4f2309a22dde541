/*
 * Request to add a stop to route RouteId from a scanned Input string, at an optional decimal
 * Index.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddShippingRouteStopByScanContract : BaseDto
    {
        public long RouteId { get; set; }
        public string Input { get; set; }
        public decimal? Index { get; set; }
        public bool TakeFromOtherRoute { get; set; }
    }
}
