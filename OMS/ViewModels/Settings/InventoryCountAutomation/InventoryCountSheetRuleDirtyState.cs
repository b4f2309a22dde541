/*
 * Builds one string from the rule fields listed in Fingerprint plus the chosen value ids, and
 * calls a rule dirty when that string differs from one taken earlier. A caller keeps Fingerprint's
 * result as the baseline when editing starts, then passes it to IsDirty with the current rule and
 * selection. A field that does not reach the string can never make the rule dirty.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.SheetRules;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	/// <summary>
	/// Detects unsaved edits to the rule dialog by comparing a fingerprint of the
	/// rule fields with the baseline taken when the dialog opened.
	/// </summary>
	public class InventoryCountSheetRuleDirtyState
	{
		private const string Separator = "|";

		public string Fingerprint(InventoryCountSheetRuleDto rule, IEnumerable<NameDto> selectedValues)
		{
			// A null rule fingerprints as the empty string, so it reads as clean against an empty
			// baseline.
			if (rule == null)
			{
				return string.Empty;
			}

			// Values passed in by the dialog take precedence over those stored on the rule. Null
			// entries and entries without an id are dropped, so [5, 3, 5, null] becomes "3,5".
			var values = selectedValues ?? rule.Values ?? new List<NameDto>();
			// distinct plus sort normalise the values collection
			var valueIds = values.Where(x => x != null && x.Id.HasValue)
				.Select(x => x.Id.Value)
				.Distinct()
				.OrderBy(x => x)
				.ToList();

			// Null nullable fields join as empty text and enums as their numbers. The name is
			// trimmed, so surrounding spaces count as no edit, and the start date keeps only the
			// day. Zero-stock locations go by Index, each as its id, else "T" plus its type
			// number. Skipped dates go by date as date:reason.
			return string.Join(Separator,
				rule.Name?.Trim(),
				((int)rule.Dimension).ToString(),
				rule.IncludeNoValueAssigned.ToString(),
				rule.MaxRowsPerOrder?.ToString(),
				rule.AssignedUserId?.ToString(),
				rule.WarehouseId?.ToString(),
				((int)rule.State).ToString(),
				((int)rule.Frequency).ToString(),
				rule.RunTime?.ToString(),
				rule.RunDayOfWeek?.ToString(),
				rule.RunDayOfMonth?.ToString(),
				((int)rule.ZeroStockPolicy).ToString(),
				((int)rule.NegativeStockPolicy).ToString(),
				((int)rule.UnknownLocationPolicy).ToString(),
				((int)rule.SheetGrouping).ToString(),
				((int)rule.ScheduleRepeat).ToString(),
				rule.ActiveDayInterval?.ToString(),
				rule.ScheduleStartDate?.ToString("yyyy-MM-dd"),
				((int?)rule.ActiveWeekdays)?.ToString(),
				((int)rule.ZeroStockHandling).ToString(),
				((int)rule.ZeroStockLocationScope).ToString(),
				((int)rule.ZeroStockDefaultPriority).ToString(),
				((int)rule.ZeroStockTaskShape).ToString(),
				((int)rule.ZeroStockSearchPlacement).ToString(),
				string.Join(",", (rule.ZeroStockLocations ?? new List<InventoryCountSheetRuleZeroStockLocationDto>())
					.OrderBy(x => x.Index)
					.Select(x => (x.InventoryLocationId?.ToString() ?? "T" + (x.LocationType.HasValue ? ((int)x.LocationType.Value).ToString() : "")))),
				string.Join(",", (rule.SkippedDates ?? new List<InventoryCountSheetRuleSkippedDateDto>())
					.OrderBy(x => x.SkippedDate)
					.Select(x => x.SkippedDate.ToString("yyyy-MM-dd") + ":" + x.Reason)),
				string.Join(",", valueIds));
		}

		/// <summary>
		/// Fingerprint never returns null, so a null baseline always reports dirty.
		/// </summary>
		public bool IsDirty(string baseline, InventoryCountSheetRuleDto rule, IEnumerable<NameDto> selectedValues)
		{
			// ordinal equality, so culture comparison rules never apply here
			return !string.Equals(baseline, Fingerprint(rule, selectedValues));
		}
	}
}
