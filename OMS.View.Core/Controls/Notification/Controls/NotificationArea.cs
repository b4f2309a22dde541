using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Controls.Notification.Controls
{
    /// <summary>The area of the overlay window that holds the notifications, in the corner given by Position.</summary>
    public class NotificationArea : ItemsControl
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            nameof(Position), typeof(NotificationPosition), typeof(NotificationArea), new PropertyMetadata(NotificationPosition.BottomRight));

        public NotificationPosition Position
        {
            get => (NotificationPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
    }
}
