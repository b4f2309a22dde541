using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Schedule.Common
{
    /// <summary>
    /// One item of the shipping schedule sent to picking: its quantities summed over the schedule rows
    /// of the item, and the ship order items they come from.
    /// </summary>
    public class ShipOrderScheduleItemDto
    {
        public ScheduleShippingItemShipOrderDto ShipOrder { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal Qty { get; set; }
        public long? LotId { get; set; }
        public PickedStatus PickedStatus { get; set; }
        public NameDto Item { get; set; }
        public IList<long> ShipOrderItemIds { get; set; }
    }
}
