/*
 * Scrolls an ItemsControl to its last item whenever items are added to its observable source, and
 * focuses the first TextBox inside that item. The collection listener is attached on Loaded and
 * removed on Unloaded through the weak event manager, so it follows the control's visual lifetime.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Extensions;

namespace OMS.View.Core.Behaviors
{
    public class ScrollOnNewItem : Behavior<ItemsControl>
    {
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnLoaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Sources that do not raise collection change notifications are not watched, so
            // nothing scrolls for them.
            if (!(AssociatedObject.ItemsSource is INotifyCollectionChanged observable))
            {
                return;
            }

            CollectionChangedEventManager.AddHandler(observable, OnCollectionChanged);
        }

        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            if (!(AssociatedObject.ItemsSource is INotifyCollectionChanged observable))
            {
                return;
            }

            CollectionChangedEventManager.RemoveHandler(observable, OnCollectionChanged);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The last entry in Items is used rather than the event's new items, so an insert
                // in the middle still scrolls to the end.
                var itemCount = AssociatedObject.Items.Count;
                if (itemCount == 0)
                {
                    return;
                }

                var lastItem = AssociatedObject.Items[itemCount - 1];
                // The container is cast to ContentPresenter, so the default item container is
                // expected. A null container means the item has no container yet, and nothing
                // happens.
                var uiElement = (ContentPresenter)AssociatedObject.ItemContainerGenerator.ContainerFromItem(lastItem);

                if (uiElement == null)
                {
                    return;
                }

                // The handler is declared before it is assigned so the lambda can unsubscribe
                // itself. It runs once, on the container's next Loaded, then brings the container
                // into view and focuses its first TextBox if it has one.
                RoutedEventHandler loaded = null;
                loaded = (s, args) =>
                {
                    if (s is FrameworkElement element)
                    {
                        element.Loaded -= loaded;
                        element.BringIntoView();
                        element.FindVisualChildren<TextBox>().FirstOrDefault()?.Focus();
                    }
                };

                uiElement.Loaded += loaded;
            }
        }
    }
}
