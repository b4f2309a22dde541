/*
 * Splits a selection into at most eight chips and a "+N more" label for the rest. A null selection
 * counts as empty.
 */
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class SelectedValueChips
	{
		public const int VisibleLimit = 8;

		public IList<NameDto> Visible(IEnumerable<NameDto> selected)
		{
			return (selected ?? Enumerable.Empty<NameDto>()).Take(VisibleLimit).ToList();
		}

		public int OverflowCount(IEnumerable<NameDto> selected)
		{
			var total = (selected ?? Enumerable.Empty<NameDto>()).Count();
			// For example, 11 selected gives 3 and "+3 more"; 8 or fewer gives 0 and a null label.
			return total <= VisibleLimit ? 0 : total - VisibleLimit;
		}

		public string OverflowLabel(IEnumerable<NameDto> selected)
		{
			var more = OverflowCount(selected);
			return more == 0 ? null : "+" + more + " more";
		}
	}
}
