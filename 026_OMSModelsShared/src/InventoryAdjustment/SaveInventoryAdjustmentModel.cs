namespace OMS.Models.Shared.InventoryAdjustment;

/// <summary>
/// Save request carrying a batch of adjustments that share one warehouse and an optional adjustment
/// type.
/// </summary>
public class SaveInventoryAdjustmentModel
{
	public InventoryAdjustmentContract[] Adjustments { get; set; }

	public long WarehouseId { get; set; }

	public long? AdjustmentTypeId { get; set; }
}
