/*
 * Result of a bulk route save, made of an outcome, the saved route ids, stop conflicts and held
 * orders.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class BulkSaveRoutesResult
    {
        /// <summary>
        /// All three lists are created here, so a new result holds empty lists and not nulls.
        /// </summary>
        public BulkSaveRoutesResult()
        {
            RouteIds = new List<long>();
            Conflicts = new List<ShippingRouteStopConflictDto>();
            HeldOrders = new List<ShippingRouteHeldOrderDto>();
        }

        public UpdateShippingRouteResultOutcome Outcome { get; set; }
        public IList<long> RouteIds { get; set; }
        public IList<ShippingRouteStopConflictDto> Conflicts { get; set; }
        public IList<ShippingRouteHeldOrderDto> HeldOrders { get; set; }
    }
}
