/*
 * Full search result: a total count and a list of rows, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchFullResultDto
{
	public int TotalCount { get; set; }

	public IList<GlobalSearchResultRowDto> Rows { get; set; } = new List<GlobalSearchResultRowDto>();

}
