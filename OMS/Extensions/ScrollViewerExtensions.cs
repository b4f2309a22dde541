/*
 * Attached behaviours for scrolling. LoadMoreCommand runs a command whenever a ScrollViewer
 * reaches the bottom of scrollable content. OnlyHorizontalScroll disables the vertical scroll bar
 * on an element and turns mouse wheel turns into left and right line steps on the first
 * ScrollViewer found inside it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OMS.Extensions
{
    public static class ScrollViewerExtensions
    {
        public static readonly DependencyProperty LoadMoreCommandProperty = DependencyProperty.RegisterAttached(
            "LoadMoreCommand",
            typeof(ICommand),
            typeof(ScrollViewerExtensions),
            new PropertyMetadata(default(ICommand), LoadMoreCommandChanged));
        public static ICommand GetLoadMoreCommand(UIElement element)
        {
            return (ICommand)element.GetValue(LoadMoreCommandProperty);
        }
        public static void SetLoadMoreCommand(UIElement element, ICommand value)
        {
            element.SetValue(LoadMoreCommandProperty, value);
        }

        private static void LoadMoreCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ScrollViewer scrollViewer)
            {
                // Removing before adding keeps one subscription however often the command changes.
                // A null command leaves the handler attached, but it then does nothing.
                scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
                scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
            }
        }

        private static void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender is ScrollViewer scrollViewer)
            {
                // Fires only at the exact bottom and only when the content is taller than the
                // viewport. For example, with ScrollableHeight 300, it fires at VerticalOffset
                // 300, but never when ScrollableHeight is 0. The ScrollChangedEventArgs is passed
                // as the command parameter.
                if (Math.Abs(scrollViewer.ScrollableHeight - scrollViewer.VerticalOffset) == 0 && Math.Abs(scrollViewer.ScrollableHeight) > 0)
                {
                    GetLoadMoreCommand(scrollViewer)?.Execute(e);
                }
            }
        }

        public static readonly DependencyProperty OnlyHorizontalScrollProperty = DependencyProperty.RegisterAttached(
        "OnlyHorizontalScroll",
        typeof(bool),
        typeof(ScrollViewerExtensions),
        new PropertyMetadata(false, OnlyHorizontalScrollChanged));
        public static bool GetOnlyHorizontalScroll(UIElement element)
        {
            return (bool)element.GetValue(OnlyHorizontalScrollProperty);
        }
        public static void SetOnlyHorizontalScroll(UIElement element, bool value)
        {
            element.SetValue(OnlyHorizontalScrollProperty, value);
        }

        /// <summary>
        /// Acts only when the flag turns true, attaching the wheel handler and disabling the
        /// vertical scroll bar through the ScrollViewer attached property.
        /// </summary>
        private static void OnlyHorizontalScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool newOnlyHorizontalScroll = (bool)e.NewValue;

            if (newOnlyHorizontalScroll)
            {
                if (d is UIElement element)
                {
                    element.PreviewMouseWheel += ElementOnPreviewMouseWheel;
                    ScrollViewer.SetVerticalScrollBarVisibility(element, ScrollBarVisibility.Disabled);
                }
            }
        }

        private static void ElementOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Searches the sender's visual descendants, not the sender itself, and gives up if
            // none is a ScrollViewer.
            ScrollViewer src = FindDescendant<ScrollViewer>((UIElement)sender);

            if (src == null)
                return;

            // Wheel down, a negative Delta, scrolls right, and wheel up scrolls left. Marking the
            // event handled stops vertical scrolling.
            if (e.Delta < 0)
                src.LineRight();
            else
                src.LineLeft();

            e.Handled = true;
        }

        /// <summary>
        /// Depth-first search that returns the first match in child order, or null.
        /// </summary>
        private static T FindDescendant<T>(this DependencyObject d)
            where T : DependencyObject
        {
            if (d == null)
                return default;

            int numChildren = VisualTreeHelper.GetChildrenCount(d);

            for (int i = 0; i < numChildren; i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);
                var descendant = child as T ?? child.FindDescendant<T>();
                if (descendant != null)
                    return descendant;
            }

            return default;
        }
    }
}
