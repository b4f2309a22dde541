using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	/// <summary>
	/// One known-empty location shown on the rule dialog, a named location or a
	/// location of a chosen type.
	/// </summary>
	public class InventoryCountSheetRuleZeroStockLocationViewModel : MireDex.Client.ViewModels.NotificationObject<InventoryCountSheetRuleZeroStockLocationDto>
	{
		/// <summary>
		/// Display row for one known-empty location.
		/// </summary>
		public InventoryCountSheetRuleZeroStockLocationViewModel(InventoryCountSheetRuleZeroStockLocationDto model)
		{
			Model = model;
		}

		public long? InventoryLocationId => Model.InventoryLocationId;

		public Shared.Common.Enums.InventoryLocationType? LocationType => Model.LocationType;

		/// <summary>
		/// A location type takes precedence over a location name, so a row carrying both is shown
		/// by type.
		/// </summary>
		public string Description => Model.LocationType.HasValue ? "Every " + Model.LocationType.Value.GetEnumName() + " location" : Model.LocationName;

		/// <summary>
		/// One-based for display; Index 0 shows as 1.
		/// </summary>
		public int Position => Model.Index + 1;
	}
}
