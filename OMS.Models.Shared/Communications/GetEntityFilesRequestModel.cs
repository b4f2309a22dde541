/*
 * Filter for an entity file lookup, in which both the entity type and the id are nullable.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Communications
{
	public class GetEntityFilesRequestModel
	{
		public BusinessObjectType? BusinessObjectType { get; set; }
		public long? EntityId { get; set; }
		public bool IncludeRelatedTaskEmails { get; set; }
	}
}
