/*
 * Extends NameDto with the task's entity type and an optional business object type id.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask
{
	public class UserTaskTypeDto : NameDto
	{
		public UserTaskEntityType EntityType { get; set; }

		public int? BusinessObjectTypeId { get; set; }
	}
}
