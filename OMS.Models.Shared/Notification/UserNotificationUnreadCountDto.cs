/*
 * Count of unread notifications for one user.
 */
namespace OMS.Models.Shared.Notification
{
    public class UserNotificationUnreadCountDto
    {
        public long UserId { get; set; }
        public int Count { get; set; }
    }
}
