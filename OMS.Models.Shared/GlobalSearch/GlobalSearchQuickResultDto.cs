/*
 * Quick search result: a total count, a list of top hits, and one section per entity type. Both
 * collections start empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchQuickResultDto
{
	public int TotalCount { get; set; }

	public IList<GlobalSearchResultRowDto> TopHits { get; set; } = new List<GlobalSearchResultRowDto>();

	public IDictionary<GlobalSearchEntityType, GlobalSearchSectionDto> Sections { get; set; } = new Dictionary<GlobalSearchEntityType, GlobalSearchSectionDto>();

}
