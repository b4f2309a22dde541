/*
 * Outcome of arriving at the warehouse.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ArriveAtWarehouseResult
    {
        public bool AlreadyArrived { get; set; }
        public int ArrivedCount { get; set; }
        /// <summary>
        /// Derived from the list and yielding 0 when the list is null, so the count always matches
        /// the items returned.
        /// </summary>
        public int ReturnedToNeedsPickupCount => ReturnedToNeedsPickupItems?.Count ?? 0;
        public IList<RoutePickupItemDto> ReturnedToNeedsPickupItems { get; set; } = new List<RoutePickupItemDto>();
    }
}
