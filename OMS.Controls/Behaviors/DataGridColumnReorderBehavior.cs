/*
 * Keeps the grid's column order and the column selector's stored indexes in step, matching columns
 * to selector entries by their header text. On Loaded, each matched column that has a stored index
 * is moved to it. After the user drags a column, every column's current position is written back
 * and Update is called once. Columns whose header is not a non-empty string take part in neither
 * direction.
 */
using Microsoft.Xaml.Behaviors;
using OMS.ViewModels.Core.ColumnPicker;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Behaviors
{
    /// <summary>
    /// Synchronizes a <see cref="DataGrid"/>'s initial column order with the persisted
    /// <see cref="ColumnSelectorViewModel"/> display indexes, and writes user-driven column reordering
    /// back to the view model so it gets persisted.
    /// </summary>
    public class DataGridColumnReorderBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Identifies the <see cref="ColumnSelectorProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnSelectorProperty =
            DependencyProperty.Register(nameof(ColumnSelector), typeof(ColumnSelectorViewModel), typeof(DataGridColumnReorderBehavior));

        /// <summary>
        /// Gets or sets the <see cref="ColumnSelectorViewModel"/> holding the persisted column order.
        /// </summary>
        public ColumnSelectorViewModel? ColumnSelector
        {
            get => (ColumnSelectorViewModel?)GetValue(ColumnSelectorProperty);
            set => SetValue(ColumnSelectorProperty, value);
        }

        protected override void OnAttached()
        {
            // If the selector is still null when the grid loads, no order is applied, and setting
            // the selector later does not apply it.
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.ColumnReordered += OnColumnReordered;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.ColumnReordered -= OnColumnReordered;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ApplyColumnOrder();
        }

        private void OnColumnReordered(object? sender, DataGridColumnEventArgs e)
        {
            if (ColumnSelector == null)
            {
                return;
            }

            // All columns are written, not just the moved one, because moving one column shifts
            // the display indexes of the columns between its old and new place. Example: moving
            // the column at 3 to 1 shifts the columns at 1 and 2 to 2 and 3.
            foreach (var column in AssociatedObject.Columns)
            {
                if (column.Header is not string header || string.IsNullOrEmpty(header))
                {
                    continue;
                }

                ColumnSelector.UpdateColumnIndex(header, column.DisplayIndex);
            }

            // One Update after the loop, so each reorder produces a single notification.
            ColumnSelector.Update();
        }

        private void ApplyColumnOrder()
        {
            if (ColumnSelector == null)
            {
                return;
            }

            foreach (var column in AssociatedObject.Columns)
            {
                if (column.Header is not string header || string.IsNullOrEmpty(header))
                {
                    continue;
                }

                // A header with no matching entry, or an entry with no stored index, leaves that
                // column at the grid's own position.
                var selectorItem = ColumnSelector[header];
                if (selectorItem == null)
                {
                    continue;
                }

                if (selectorItem.Index.HasValue)
                {
                    column.DisplayIndex = selectorItem.Index.Value;
                }
            }
        }
    }
}
