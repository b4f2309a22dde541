namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class RuleWarehouseDefault
	{
		/// <summary>
		/// A saved warehouse is kept even if it is not in the available list.
		/// </summary>
		public long? Choose(long? savedWarehouseId, long? usersWarehouseId, IEnumerable<long?> availableWarehouseIds)
		{
			if (savedWarehouseId.HasValue)
			{
				return savedWarehouseId;
			}

			// The user's warehouse is used only when it is available; otherwise null.
			if (usersWarehouseId.HasValue && availableWarehouseIds != null && availableWarehouseIds.Any(x => x == usersWarehouseId))
			{
				return usersWarehouseId;
			}

			return null;
		}
	}
}
