/*
 * Bulk ship request on top of the IdsModel ids: an optional pick order to ship by, an in-transit
 * flag, pallet id lists keyed by id, checklist logs and an account shipping lock override with its
 * reason.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;

namespace OMS.Models.Shared.ShipOrder
{
    public class BulkShipShipOrdersModel : IdsModel
    {
        /// <summary>
        /// Both collections start empty so callers can add to them without a null check.
        /// </summary>
        public BulkShipShipOrdersModel()
        {
            ChecklistLogs = new List<SaveOrderChecklistLogModel>();
            ShipOrderPalletIds = new Dictionary<long, IList<long>>();
        }
        
        public long? ShipByPickOrderId { get; set; }

        public bool IsInTransit { get; set; }
        
        public Guid ActionIdentifier { get; set; }

        public IDictionary<long, IList<long>> ShipOrderPalletIds { get; set; }

        public IList<SaveOrderChecklistLogModel> ChecklistLogs { get; set; }
        
        public bool OverrideAccountShippingLock { get; set; }
        
        public string OverrideReason { get; set; }
    }
}
