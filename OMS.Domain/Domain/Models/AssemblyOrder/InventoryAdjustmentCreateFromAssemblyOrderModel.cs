using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.AssemblyOrder
{
    /// <summary>
    /// Request to adjust the stock of one component of an assembly order at a location, sent by the
    /// allocation screen's adjustment command.
    /// </summary>
    public class InventoryAdjustmentCreateFromAssemblyOrderModel
    {
        public long AssemblyOrderId { get; set; }

        public long ItemId { get; set; }

        public long UnitOfMeasureId { get; set; }

        public decimal AdjustmentQty { get; set; }

        public decimal AdjustmentCost { get; set; }

        public long LocationId { get; set; }

        public SyncAdjustmentQBType SyncAdjustmentQBType { get; set; }
    }
}
