namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class RuleWarehouseDefault
	{
		/// <summary>
		/// A saved warehouse is kept even if it is not in the available list.
		/// </summary>
		/// <summary>
		/// The warehouse a rule defaults to: the first warehouse the signed-in user works in; null
		/// when nobody is signed in or the user has none.
		/// </summary>
		public long? Resolve()
		{
			var securityManager = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<OMS.Core.Base.Security.SecurityManager>();
			return securityManager?.CurrentUser?.Warehouses?.FirstOrDefault(x => x.HasValue);
		}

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
