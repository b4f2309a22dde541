namespace OMS.Domain.Models.InventoryAdjustment
{
    /// <summary>
    /// An adjustment as the editor stores it: its rows, the warehouse and adjustment type they all
    /// share, and, for an adjustment already stored, its id.
    /// </summary>
    public class InventoryAdjustmentSaveModel
    {
        public long? Id { get; set; }

        public InventoryAdjustmentModel[] Adjustments { get; set; }

        public long WarehouseId { get; set; }

        public long? AdjustmentTypeId { get; set; }
    }
}
