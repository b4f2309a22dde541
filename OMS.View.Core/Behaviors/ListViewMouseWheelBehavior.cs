/*
 * Adds fixed-step wheel scrolling to a ListBox. On each preview wheel event while the mouse is
 * over the ListBox, a depth-first search finds the first ScrollViewer in its visual tree, and that
 * viewer's vertical offset is moved by 20 units per wheel notch. The event is not marked handled.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OMS.View.Core.Behaviors
{
    public sealed class ListViewMouseWheelBehavior : Behavior<UIElement>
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
            ListBox listView = sender as ListBox;
            if (listView?.IsMouseOver != true)
                return;

            var scrollViewer = GetScrollViewer(listView) as ScrollViewer;

            // One notch reports a delta of 120. A delta of 120 gives 120 / 120 * 20 = 20 and moves
            // the offset up by 20, while -240 moves it down by 40.
            var distanceToScroll = e.Delta / 120.0 * 20;
            scrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset - distanceToScroll);
        }

        /// <summary>
        /// Returns the object itself if it is a ScrollViewer. Otherwise it returns the first
        /// ScrollViewer found by searching children in order and depth-first, or null if none
        /// exists.
        /// </summary>
        private static DependencyObject GetScrollViewer(DependencyObject o)
        {
            if (o is ScrollViewer)
                return o;

            var count = VisualTreeHelper.GetChildrenCount(o);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(o, i);
                var result = GetScrollViewer(child);
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
