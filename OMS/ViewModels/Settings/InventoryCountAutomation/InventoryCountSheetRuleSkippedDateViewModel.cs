/*
 * Wraps a skipped-date record for display, exposing its date and reason read-only. Each read goes
 * to the model, so it reflects the model's current values.
 */
using OMS.Models.Shared.InventoryCount.SheetRules;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	/// <summary>
	/// One non-working date shown on the rule dialog.
	/// </summary>
	public class InventoryCountSheetRuleSkippedDateViewModel : MireDex.Client.ViewModels.NotificationObject<InventoryCountSheetRuleSkippedDateDto>
	{
		public InventoryCountSheetRuleSkippedDateViewModel(InventoryCountSheetRuleSkippedDateDto model)
		{
			Model = model;
		}

		public DateTime SkippedDate => Model.SkippedDate;

		public string Reason => Model.Reason;
	}
}
