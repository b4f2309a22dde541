/*
 * A request to release reserved quantity on a sale or transfer order item. It carries an optional
 * unit and pick order, per-location partial amounts, partial-ship item ids, an action and a
 * reason.
 */
using System.Collections.Generic;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PickOrder;

namespace OMS.Models.Shared
{
    public class UnReserveOrderItemContract
    {
        public long? SaleOrderItemId { get; set; }
        public long? TransferOrderItemId { get; set; }
        public decimal? UnReserveQty { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public long? PickOrderId { get; set; }
        /// <summary>
        /// Not initialized, so it is null unless the caller sets it.
        /// </summary>
        public IList<InventoryLocationQtyDto> PartialUnReserveInventoryLocations { get; set; }
        public UnreserveOrderItemActionType Action { get; set; }
        public IList<long> PartialShipOrderItemIds { get; set; }
        public string Reason { get; set; }
        public bool DiscrepancyRecordedByPicking { get; set; }
        /// <summary>
        /// Defaults to PickingDiscrepancy, so a request that omits the reason still carries one.
        /// </summary>
        public InventoryCountRequestReason DiscrepancyReason { get; set; } = InventoryCountRequestReason.PickingDiscrepancy;
    }
}
