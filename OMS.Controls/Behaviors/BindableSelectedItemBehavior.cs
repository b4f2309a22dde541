using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Behaviors
{
    /// <summary>
    /// Makes the read-only TreeView.SelectedItem bindable both ways: tree selection is copied into
    /// SelectedItem, and assigning SelectedItem marks the item as selected.
    /// </summary>
    public class BindableSelectedItemBehavior : Behavior<TreeView>
    {
        /// <summary>
        /// Identifiziert die <see cref="SelectedItemProperty"/>-Abhängigkeitseigenschaft.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                nameof(SelectedItem),
                typeof(object),
                typeof(BindableSelectedItemBehavior),
                new UIPropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// Ruft das aktuell ausgewählte Element des gebundenen <see cref="TreeView"/> ab
        /// oder legt es fest.
        /// </summary>
        public object? SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Wird aufgerufen, sobald sich das gebundene Element ändert; markiert das neue
        /// <see cref="TreeViewItem"/> als selektiert.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a TreeViewItem container gets selected here; any other object is stored but
            // selects nothing in the tree.
            if (e.NewValue is TreeViewItem item)
            {
                item.SetValue(TreeViewItem.IsSelectedProperty, true);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }

        /// <summary>
        /// Überträgt die Selektionsänderung des TreeView auf die gebundene Quelle.
        /// </summary>
        private void OnTreeViewSelectedItemChanged(object? sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // This re-enters OnSelectedItemChanged; for a container that is already selected,
            // setting IsSelected to true again changes nothing.
            SelectedItem = e.NewValue;
        }
    }
}
