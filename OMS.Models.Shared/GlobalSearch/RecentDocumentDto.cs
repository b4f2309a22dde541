/*
 * A recently opened document: its record id, entity type and id, opening time, display name and
 * metadata.
 */
using System;

namespace OMS.Models.Shared.GlobalSearch;

public class RecentDocumentDto
{
	public long Id { get; set; }

	public GlobalSearchEntityType EntityType { get; set; }

	public long EntityId { get; set; }

	public DateTime OpenedAt { get; set; }

	public string DisplayName { get; set; }

	public GlobalSearchMetadataDto Metadata { get; set; }
}
