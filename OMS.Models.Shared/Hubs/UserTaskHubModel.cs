/*
 * Hub message for a user task state. GetKey joins the name, the user and the status's enum
 * description with hyphens.
 */
using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Hubs;

public class UserTaskHubModel
{
	public string Name { get; set; }

	public string User { get; set; }

	public UserTaskNotificationState Status { get; set; }

	public long? AssignedUserId { get; set; }

	public string GetKey()
	{
		return $"{Name}-{User}-{Status.GetEnumDescription()}";
	}
}
