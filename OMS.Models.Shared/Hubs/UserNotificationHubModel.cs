/*
 * Hub message for one user's notification. It carries the message text, an optional reference to a
 * business object, a category number, and optional payloads for workflow, user task, tag and
 * conversation data.
 */
using OMS.Models.Shared.Notification;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Hubs;

public class UserNotificationHubModel
{
	public long NotificationId { get; set; }

	public long UserId { get; set; }

	public string Message { get; set; }

	public string ReferenceName { get; set; }

	public BusinessObjectType? ReferenceType { get; set; }

	public long? ReferenceId { get; set; }

	public int Category { get; set; }

	public PickOrderWorkflowNotificationDto WorkflowData { get; set; }

	public UserTaskWorkflowNotificationDto UserTaskData { get; set; }

	public TagNotificationCardDto TagData { get; set; }

	public ConversationMentionNotificationDto ConversationData { get; set; }

	public string GetKey()
	{
		// Joins the notification id and the user id, so 7 and 3 give "7-3".
		return $"{NotificationId}-{UserId}";
	}
}
