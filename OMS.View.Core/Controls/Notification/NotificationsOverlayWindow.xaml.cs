/*
 * A window that hosts a notification area. SetNotificationAreaPosition passes the requested
 * position straight to that area's Position property.
 */
using System.Windows;
using OMS.View.Core.Controls.Notification.Controls;

namespace OMS.View.Core.Controls.Notification;

public partial class NotificationsOverlayWindow : Window
{
    public NotificationsOverlayWindow()
    {
        InitializeComponent();
    }

    public void SetNotificationAreaPosition(NotificationPosition notificationPosition)
    {
        NotificationsOverlayWindow_NotifyArea.Position = notificationPosition;
    }
}
