using System.Collections.Generic;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder
{
    /// <summary>
    /// Pick eligibility of a ship order with per-line results and the reasons blocking it.
    /// </summary>
    public class CanPickShipOrderModel
    {
        public long ShipOrderId { get; set; }
        
        public bool CanPick { get; set; }
        
        public bool PickerNotAssigned { get; set; }

        /// <summary>
        /// Lists start empty so callers can add to them directly.
        /// </summary>
        public IList<long> DraftPickOrderIds { get; set; } = new List<long>();

        public IList<CanPickShipOrderItemModel> Items { get; set; } = new List<CanPickShipOrderItemModel>();

        public IList<ShipOrderCanPickBlockingReason> BlockingReasons { get; set; } = new List<ShipOrderCanPickBlockingReason>();

        /// <summary>
        /// Names of the users whose allocation locks block the pick (with the AllocationLockUsers
        /// reason).
        /// </summary>
        public IList<string> LockUserNames { get; set; }
    }
}
