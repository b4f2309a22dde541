/*
 * Pairs a user task id with the new status to validate.
 */
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask
{
	public class ValidateUserTaskStatusChangeModel
	{
		public long UserTaskId { get; set; }

		public UserTaskStatus NewStatus { get; set; }
	}
}
