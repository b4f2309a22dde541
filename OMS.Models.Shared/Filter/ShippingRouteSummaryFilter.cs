/*
 * Criteria for route summaries: a route number, a route date range, a range of UTC offsets as
 * whole numbers, an optional adjustment time and a status list, all unset by default.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class ShippingRouteSummaryFilter : BaseFilter
    {
        public string RouteNumber { get; set; }
        public DateTime? RouteDateFrom { get; set; }
        public DateTime? RouteDateTo { get; set; }
        public int? UtcOffSetFrom { get; set; }
        public int? UtcOffSetTo { get; set; }
        public DateTime? AdjustmentTime { get; set; }
        public IList<ShippingRouteStatus> Statuses { get; set; }
    }
}
