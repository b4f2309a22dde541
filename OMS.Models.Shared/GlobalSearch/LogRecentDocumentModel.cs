/*
 * Request to record an opened document by its entity type and id.
 */
namespace OMS.Models.Shared.GlobalSearch;

public class LogRecentDocumentModel
{
	public GlobalSearchEntityType EntityType { get; set; }

	public long EntityId { get; set; }
}
