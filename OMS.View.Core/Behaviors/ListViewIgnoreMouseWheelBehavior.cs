/*
 * Keeps the attached element from scrolling itself with the mouse wheel and passes the wheel to
 * its ancestors instead. The preview event is marked handled, and a new MouseWheel event with the
 * same device, timestamp and delta is raised from the element.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace OMS.View.Core.Behaviors
{
    public sealed class ListViewIgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += this.AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= this.AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;

            MouseWheelEventArgs e2 = new(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent
            };
            // The new event starts at the element and bubbles upward, so scroll viewers inside the
            // element never receive it.
            AssociatedObject.RaiseEvent(e2);
        }
    }
}
