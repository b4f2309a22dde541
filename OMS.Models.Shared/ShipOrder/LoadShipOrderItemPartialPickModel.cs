/*
 * Ship order item ids to load, plus a flag for including draft pick orders.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder
{
    public class LoadShipOrderItemPartialPickModel
    {
        public IList<long> ShipOrderItemIds { get; set; }

        public bool IncludeDraftPickOrders { get; set; }
    }
}
