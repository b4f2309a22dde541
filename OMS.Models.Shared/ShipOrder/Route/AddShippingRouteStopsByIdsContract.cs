/*
 * Request to add stops to route RouteId, giving ship orders by id and other documents as
 * IdTypeModel entries.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddShippingRouteStopsByIdsContract
    {
        public long RouteId { get; set; }
        public IList<long> ShipOrderIds { get; set; }
        public IList<IdTypeModel> Documents { get; set; }
    }
}
