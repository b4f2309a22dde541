/*
 * Adds two ListBox behaviours. FocusSelectedItem, when set true, focuses the selected item's
 * container, at once if the list is loaded or else on its next Loaded. ScrollChangedCommand runs a
 * command when the user scrolls down to the very end of the list's first inner ScrollViewer,
 * passing the ScrollChangedEventArgs as parameter.
 */
using OMS.View.Core.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.Extensions
{
    public class ListBoxExtensions
    {
        public static readonly DependencyProperty FocusSelectedItemProperty =
            DependencyProperty.RegisterAttached("FocusSelectedItem", typeof(bool), typeof(ListBoxExtensions),
                new PropertyMetadata(false, OnFocusSelectedItemChanged));

        public static void SetFocusSelectedItem(DependencyObject element, bool value)
        {
            element.SetValue(FocusSelectedItemProperty, value);
        }

        public static bool GetFocusSelectedItem(DependencyObject element)
        {
            return (bool)element.GetValue(FocusSelectedItemProperty);
        }

        private static void OnFocusSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true on a ListBox acts; setting false leaves focus where it is.
            if (!(d is ListBox listBox) || !(bool)e.NewValue) return;

            if (listBox.IsLoaded)
            {
                FocusSelectedItemContainer(listBox);
            }
            else
            {
                // Removing before adding keeps one subscription if the flag is set again before
                // the list loads.
                listBox.Loaded -= ListBox_FocusSelectedItemLoaded;
                listBox.Loaded += ListBox_FocusSelectedItemLoaded;
            }
        }

        private static void ListBox_FocusSelectedItemLoaded(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox)sender;
            listBox.Loaded -= ListBox_FocusSelectedItemLoaded;
            FocusSelectedItemContainer(listBox);
        }

        private static void FocusSelectedItemContainer(ListBox listBox)
        {
            // With nothing selected there is no container to focus.
            if (listBox.SelectedItem == null) return;

            // Posted at Input priority so it runs after the current work; UpdateLayout and
            // ScrollIntoView make the selected item's container exist before it is looked up. A
            // container that is null or not a ListBoxItem is skipped.
            listBox.Dispatcher.BeginInvoke(() =>
            {
                listBox.UpdateLayout();
                listBox.ScrollIntoView(listBox.SelectedItem);
                if (listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem) is ListBoxItem selectedContainer)
                {
                    selectedContainer.Focus();
                }
            }, System.Windows.Threading.DispatcherPriority.Input);
        }

        public static readonly DependencyProperty ScrollChangedCommandProperty = DependencyProperty.RegisterAttached(
           "ScrollChangedCommand", typeof(ICommand), typeof(ListBoxExtensions), new PropertyMetadata(null, OnScrollChangedCommandChanged));

        public static void SetScrollChangedCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(ScrollChangedCommandProperty, value);
        }

        public static ICommand GetScrollChangedCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(ScrollChangedCommandProperty);
        }

        private static void OnScrollChangedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ListBox listBox)) return;

            // The ScrollViewer only exists once the template is applied, so the hook waits for
            // Loaded. It stays attached and runs again on every later Loaded, for example after
            // the list is put back into the tree.
            listBox.Loaded -= ListBox_Loaded;
            listBox.Loaded += ListBox_Loaded;
        }

        private static void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var listBox = sender as ListBox;
            // The first ScrollViewer found below the list is the one watched.
            var scrollViewer = listBox?.FindVisualChildren<ScrollViewer>().FirstOrDefault();

            if (scrollViewer == null) return;

            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
            scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;

            void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
            {
                var scrollViewer = sender as ScrollViewer;
                var listBox = scrollViewer?.FindParent<ListBox>();

                // Only downward scrolling counts.
                if (e.VerticalChange <= 0) return;

                // Fires only when the offset equals ScrollableHeight exactly and there is
                // something to scroll. Example: ScrollableHeight 400 and offset 400 fires; offset
                // 399.5 doesn't; a list that fits has ScrollableHeight 0 and never fires. The
                // command is read at scroll time, so a later change applies, and a null command is
                // skipped.
                if (listBox != null && Math.Abs(scrollViewer.ScrollableHeight - scrollViewer.VerticalOffset) == 0 && Math.Abs(scrollViewer.ScrollableHeight) > 0)
                {
                    GetScrollChangedCommand(listBox)?.Execute(e);
                }
            }
        }
    }
}
