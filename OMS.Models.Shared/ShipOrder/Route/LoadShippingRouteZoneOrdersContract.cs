/*
 * Filters for loading a zone's orders: the current route, whether ship orders, purchase orders and
 * customer credits are included, and which pickup stages apply.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class LoadShippingRouteZoneOrdersContract
    {
        public long? CurrentRouteId { get; set; }
        public bool? IncludeShipOrders { get; set; }
        public bool? IncludePurchaseOrders { get; set; }
        public bool? IncludeCustomerCredits { get; set; }
        public IList<RoutePickupStage> RoutePickupStages { get; set; }
    }
}
