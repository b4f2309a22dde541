/*
 * Four corner positions a notification can be placed in.
 */
namespace OMS.View.Core.Controls.Notification.Controls
{
    public enum NotificationPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
