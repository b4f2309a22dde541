/*
 * Input for creating one user's notification. It holds the same fields as UserNotificationDto, but
 * without an id, read or archived state, or creator.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Notification
{
    public class CreateUserNotificationModel
    {
        public long UserId { get; set; }
        public string Message { get; set; }
        public UserNotificationType Type { get; set; }
        public UserNotificationCategory Category { get; set; }
        public BusinessObjectType? ReferenceType { get; set; }
        public long? ReferenceId { get; set; }
        public string ReferenceName { get; set; }
    }
}
