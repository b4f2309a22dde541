/*
 * Holds a notification's title, message and optional type as plain settable data.
 */
namespace OMS.View.Core.Controls.Notification
{
    public class NotificationContent
    {
        public string? Title { get; set; }
        public string? Message { get; set; }
        public NotificationType? Type { get; set; } 
    }
}
