/*
 * Hold check input: one sale order id and the ship order ids to check.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder
{
    public class CheckShipOrderHoldContract
    {
        public long SaleOrderId { get; set; }
        public IList<long> ShipOrderIds { get; set; }
    }
}
