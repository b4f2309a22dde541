/*
 * Search text with an optional entity type, a per-type limit that defaults to three, and skip and
 * take values.
 */
namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchQueryFilter
{
	public string Query { get; set; }

	public GlobalSearchEntityType? EntityType { get; set; }

	public int PerTypeLimit { get; set; } = 3;

	public int Skip { get; set; }

	public int Take { get; set; }
}
