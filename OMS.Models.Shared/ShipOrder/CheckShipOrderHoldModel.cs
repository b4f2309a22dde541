/*
 * Hold check outcome: a hold reason plus two id lists, both initialised empty so callers can add
 * directly.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder
{
    public class CheckShipOrderHoldModel
    {
        public OrderHoldOnReason OrderHoldOnReason { get; set; }
        public IList<long> HoldShipOrderIds { get; set; } = new List<long>();
        public IList<long> NotReleasedShipOrderIds { get; set; } = new List<long>();
    }
}
