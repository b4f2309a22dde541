using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// Retry-candidate row carried back from the zone-scan final save. <see cref="Reason"/>
    /// distinguishes a missing order (move/edit it) from one held back only by the dual-placement
    /// guard (re-dispatch from its current route). <see cref="RouteNumber"/> is populated only for
    /// <see cref="ShippingRouteScanOutcome.AlreadyOnRoute"/>.
    /// </summary>
    public class ZoneScanSkippedOrderDto : BaseDto
    {
        /// <summary>
        /// Reason is a scan outcome value, so it uses the same codes as scan results.
        /// </summary>
        public string ShipOrderNumber { get; set; }
        public string PartyName { get; set; }
        public string RouteNumber { get; set; }
        public ShippingRouteScanOutcome Reason { get; set; }
    }
}
