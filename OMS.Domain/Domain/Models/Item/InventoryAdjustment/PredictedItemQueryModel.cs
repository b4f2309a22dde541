using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.Item.InventoryAdjustment
{
    /// <summary>
    /// What the server needs to predict an adjustment line's values for a new quantity, without
    /// saving anything.
    /// </summary>
    public class PredictedItemQueryModel
    {
        public long ItemId { get; set; }

        public long? WarehouseId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal NewQty { get; set; }

        public bool NeedUpdateItemCost { get; set; }

        public decimal ItemCost { get; set; }

        public long? SelectedLocationId { get; set; }

        public SyncAdjustmentQBType? SyncAdjustmentType { get; set; }

        public decimal? AvailableInStock { get; set; }
    }
}
