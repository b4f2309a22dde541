/*
 * Stored user notification as returned to callers. It holds the identity, target user, message,
 * type and category, an optional reference, read and archived state, creator and create date. Five
 * optional payload objects carry card data specific to one kind of notification: pick order
 * workflow, user task, tag, call and conversation mention.
 */
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Notification
{
    public class UserNotificationDto
    {
        public long? Id { get; set; }
        public long UserId { get; set; }
        public string Message { get; set; }
        public UserNotificationType Type { get; set; }
        public UserNotificationCategory Category { get; set; }
        public BusinessObjectType? ReferenceType { get; set; }
        public long? ReferenceId { get; set; }
        public string ReferenceName { get; set; }
        public bool IsRead { get; set; }
        public bool IsArchived { get; set; }
        public long? CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// No code here ties a payload to Type. Each payload stays null until it is set.
        /// </summary>
        public PickOrderWorkflowNotificationDto WorkflowData { get; set; }
        public UserTaskWorkflowNotificationDto UserTaskData { get; set; }
        public TagNotificationCardDto TagData { get; set; }
        public CallNotificationDto CallData { get; set; }
        public ConversationMentionNotificationDto ConversationData { get; set; }
    }
}
