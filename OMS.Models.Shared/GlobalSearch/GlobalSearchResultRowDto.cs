/*
 * One search hit: entity type and id, match rank, modified date, and a metadata object in place of
 * flat columns.
 */
using System;

namespace OMS.Models.Shared.GlobalSearch;

public class GlobalSearchResultRowDto
{
	public GlobalSearchEntityType EntityType { get; set; }

	public long EntityId { get; set; }

	public int MatchRank { get; set; }

	public GlobalSearchMetadataDto Metadata { get; set; }

	public DateTime? ModifiedDate { get; set; }
}
