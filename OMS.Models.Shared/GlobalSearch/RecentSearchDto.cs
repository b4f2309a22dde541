/*
 * A recent search: its record id, query text and the time it ran.
 */
using System;

namespace OMS.Models.Shared.GlobalSearch;

public class RecentSearchDto
{
	public long Id { get; set; }

	public string Query { get; set; }

	public DateTime RanAt { get; set; }
}
