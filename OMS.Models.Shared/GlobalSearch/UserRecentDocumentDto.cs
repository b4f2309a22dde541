/*
 * Recent document entry with no display name or metadata. Unlike RecentDocumentDto, its record id
 * is nullable.
 */
using System;

namespace OMS.Models.Shared.GlobalSearch;

public class UserRecentDocumentDto
{
	public long? Id { get; set; }

	public GlobalSearchEntityType EntityType { get; set; }

	public long EntityId { get; set; }

	public DateTime OpenedAt { get; set; }
}
