using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// Envelope returned from UpdateShippingRoute. The worker only ever writes
    /// to the requested route; orders held back by the dual-placement guard
    /// are surfaced to the caller for re-dispatch and omitted from the route's
    /// Items. The Conflicts list explains what was held back and why.
    /// </summary>
    public class UpdateShippingRouteResult
    {
        /// <summary>
        /// Both lists start empty, so a clean result returns [] rather than null.
        /// </summary>
        public UpdateShippingRouteResult()
        {
            Conflicts = new List<ShippingRouteStopConflictDto>();
            HeldOrders = new List<ShippingRouteHeldOrderDto>();
        }

        public UpdateShippingRouteResultOutcome Outcome { get; set; }
        public IList<ShippingRouteStopConflictDto> Conflicts { get; set; }
        public IList<ShippingRouteHeldOrderDto> HeldOrders { get; set; }
    }
}
