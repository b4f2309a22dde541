/*
 * One ship order within a shipping item row: its quantity, customer, route, and the ship order
 * item ids behind it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common
{
    public class ScheduleShippingItemShipOrderDto : NameDto
    {
        public decimal Qty { get; set; }
        public NameDto Customer { get; set; }
        public RouteShortDto Route { get; set; }
        public IList<long> ShipOrderItemIds { get; set; }
    }
}
