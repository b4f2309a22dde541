/*
 * One entity type's section of search results: its total count and its rows, which start empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchSectionDto
{
	public int TotalCount { get; set; }

	public IList<GlobalSearchResultRowDto> Rows { get; set; } = new List<GlobalSearchResultRowDto>();

}
