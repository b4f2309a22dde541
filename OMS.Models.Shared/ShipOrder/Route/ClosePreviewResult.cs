/*
 * Preview of closing a route: counts of shipped and incomplete ship orders, whether the orders get
 * unscheduled, and pickup items grouped by what happens to them.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ClosePreviewResult
    {
        public int ShippedShipOrderCount { get; set; }
        public int IncompleteShipOrderCount { get; set; }
        public bool UnscheduleShipOrders { get; set; }
        /// <summary>
        /// Example: with IncompleteShipOrderCount 0 and one item in PickupsPickedUp, the result is
        /// true. Items only in PickupsCompleted give false, because that list is not checked.
        /// </summary>
        public bool HasUnfinishedWork => IncompleteShipOrderCount > 0 || PickupsToRevert.Count > 0 || PickupsPickedUp.Count > 0;
        public IList<string> IncompleteShipOrderNumbers { get; set; } = new List<string>();
        public IList<RoutePickupItemDto> PickupsToRevert { get; set; } = new List<RoutePickupItemDto>();
        public IList<RoutePickupItemDto> PickupsPickedUp { get; set; } = new List<RoutePickupItemDto>();
        public IList<RoutePickupItemDto> PickupsCompleted { get; set; } = new List<RoutePickupItemDto>();
    }
}
