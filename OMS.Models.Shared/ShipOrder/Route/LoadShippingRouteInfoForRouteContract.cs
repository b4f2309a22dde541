/*
 * Request naming the documents to load route info for, plus the stops already on the route.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class LoadShippingRouteInfoForRouteContract
    {
        /// <summary>
        /// Both lists start empty, so a contract with no orders or stops still holds lists.
        /// </summary>
        public LoadShippingRouteInfoForRouteContract()
        {
            this.Orders = new List<IdTypeModel>();
            ExistingStops = new List<ShippingRouteStopIdentityContract>();
        }
        public IList<IdTypeModel> Orders { get; set; }
        public IList<ShippingRouteStopIdentityContract> ExistingStops { get; set; }
    }
}
