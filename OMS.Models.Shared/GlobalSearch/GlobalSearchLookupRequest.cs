/*
 * Lookup of several entity ids that share one entity type, given as an int.
 */
namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchLookupRequest
{
	public int EntityType { get; set; }

	public long[] EntityIds { get; set; }
}
