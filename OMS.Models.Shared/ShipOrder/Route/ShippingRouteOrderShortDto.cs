/*
 * Pairs a route number with its stops; ShippingRouteOrders has no initializer and is null until
 * assigned.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteOrderShortDto : BaseDto
    {
        public string Number { get; set; }
        public IList<ShippingRouteOrderDto> ShippingRouteOrders { get; set; }
    }
}
