/*
 * Compact task summary that adds the entity id, description, assignee, due date, overdue flag,
 * status and flow to what NameDto provides.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using System;

namespace OMS.Models.Shared.UserTask
{
	public class UserTaskShortDto : NameDto
	{
		public long EntityId { get; set; }

		public string Description { get; set; }

		public long? AssignedToId { get; set; }

		public string AssignedUserName { get; set; }

		public DateTime? DueDate { get; set; }

		public bool IsOverdue { get; set; }

		public UserTaskStatus Status { get; set; }

		public int? Flow { get; set; }
	}
}
