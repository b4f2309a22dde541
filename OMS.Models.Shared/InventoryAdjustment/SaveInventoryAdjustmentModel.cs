namespace OMS.Models.Shared.InventoryAdjustment;

/// <summary>
/// Save request carrying a batch of adjustments that share one warehouse and an optional adjustment
/// type.
/// </summary>
public class SaveInventoryAdjustmentModel
{
	/// <summary>
	/// The stored adjustment an update replaces; null for a new one.
	/// </summary>
	public long? Id { get; set; }

	public InventoryAdjustmentContract[] Adjustments { get; set; }

	public long WarehouseId { get; set; }

	public long? AdjustmentTypeId { get; set; }
}
