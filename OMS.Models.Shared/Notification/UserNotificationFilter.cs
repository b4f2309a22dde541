/*
 * Filter over user notifications, built on BaseFilter. Category, type and read state are nullable,
 * while IncludeArchived is a plain bool that is false unless set.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Notification
{
    public class UserNotificationFilter : BaseFilter
    {
        public UserNotificationCategory? Category { get; set; }
        public UserNotificationType? Type { get; set; }
        public bool? IsRead { get; set; }
        public bool IncludeArchived { get; set; }
    }
}
