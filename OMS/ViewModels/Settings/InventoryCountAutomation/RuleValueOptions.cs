/*
 * Keeps loaded options in order and appends stored entries whose id is missing from them, so saved
 * choices stay listed. Stored entries without an id are dropped.
 */
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class RuleValueOptions
	{
		public IList<NameDto> Merge(IEnumerable<NameDto> loaded, IEnumerable<NameDto> stored)
		{
			var merged = new List<NameDto>(loaded ?? Enumerable.Empty<NameDto>());
			var loadedIds = new HashSet<long>(merged.Where(x => x.Id.HasValue).Select(x => x.Id.Value));

			var missing = (stored ?? Enumerable.Empty<NameDto>()).Where(x => x.Id.HasValue && !loadedIds.Contains(x.Id.Value));
			merged.AddRange(missing);

			return merged;
		}
	}
}
