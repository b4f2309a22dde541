/*
 * Criteria for shipping routes on top of BaseFilter: route and order number text, a route date
 * range, a total weight range, driver and customer ids, a ship-to address and a status list. Each
 * From/To bound is nullable and is set on its own.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class ShippingRouteFilter : BaseFilter
    {
        public string RouteNumber { get; set; }
        public DateTime? RouteDateFrom { get; set; }
        public DateTime? RouteDateTo { get; set; }
        public long? TruckDriverId { get; set; }
        public string OrderNumber { get; set; }
        public decimal? TotalWeightFrom { get; set; }
        public decimal? TotalWeightTo { get; set; }
        public IList<ShippingRouteStatus> Statuses { get; set; }
        public long? CustomerId { get; set; }
        public string ShipToAddress { get; set; }
    }
}
