using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class SheetRuleDraft
	{
		/// <summary>
		/// New rules start disabled, so they do not run until turned on.
		/// </summary>
		/// <summary>
		/// The warehouse a rule being edited belongs to: its own, or the default one when it names
		/// none.
		/// </summary>
		public long? WarehouseId(long? ruleWarehouseId, long? defaultWarehouseId)
		{
			return ruleWarehouseId ?? defaultWarehouseId;
		}

		public InventoryCountSheetRuleDto New(int index = 0)
		{
			return new InventoryCountSheetRuleDto
			{
				State = InventoryCountProgramState.Disabled,
				Index = index
			};
		}
	}
}
