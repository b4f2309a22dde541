/*
 * Adds shift+click range selection to a WPF DataGrid by changing the items themselves rather than
 * the grid's SelectedItems. Enabling the attached property wires Loaded and Unloaded, and those
 * handlers add and remove the preview mouse handler, so clicks are watched only while the grid is
 * loaded. A plain click stores the row index as the anchor on the grid. A shift+click applies the
 * anchor item's selected state to every item from the anchor to the clicked row through
 * ShiftSelectHelper.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.View.Core.Extensions;

namespace OMS.View.Core.Behaviors
{
    /// <summary>
    /// Attached behavior that adds shift+click range selection to a standard WPF DataGrid.
    /// Usage: <c>DataGridShiftSelectBehavior.EnableShiftSelection="True"</c>
    /// </summary>
    public class DataGridShiftSelectBehavior
    {
        /// <summary>
        /// Holds the anchor index from the last plain click, stored per grid. It is null until the
        /// first such click.
        /// </summary>
        private static readonly DependencyProperty LastClickedIndexProperty =
            DependencyProperty.RegisterAttached("LastClickedIndex", typeof(int?),
                typeof(DataGridShiftSelectBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty EnableShiftSelectionProperty =
            DependencyProperty.RegisterAttached("EnableShiftSelection", typeof(bool),
                typeof(DataGridShiftSelectBehavior), new PropertyMetadata(false, OnEnableShiftSelectionChanged));

        public static bool GetEnableShiftSelection(DependencyObject element) =>
            (bool)element.GetValue(EnableShiftSelectionProperty);

        public static void SetEnableShiftSelection(DependencyObject element, bool value) =>
            element.SetValue(EnableShiftSelectionProperty, value);

        private static int? GetLastClickedIndex(DependencyObject element) =>
            (int?)element.GetValue(LastClickedIndexProperty);

        private static void SetLastClickedIndex(DependencyObject element, int? value) =>
            element.SetValue(LastClickedIndexProperty, value);

        private static void OnEnableShiftSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not DataGrid dataGrid)
                return;

            // Removing the handlers first keeps repeated true assignments from stacking
            // duplicates, and lets false simply unsubscribe everything.
            dataGrid.Loaded -= DataGrid_Loaded;
            dataGrid.Unloaded -= DataGrid_Unloaded;
            dataGrid.PreviewMouseLeftButtonDown -= DataGrid_PreviewMouseLeftButtonDown;

            if ((bool)e.NewValue)
            {
                dataGrid.Loaded += DataGrid_Loaded;
                dataGrid.Unloaded += DataGrid_Unloaded;
                // Loaded has already fired for a grid that is loaded when the property is set, so
                // the mouse handler is hooked directly.
                if (dataGrid.IsLoaded)
                {
                    dataGrid.PreviewMouseLeftButtonDown += DataGrid_PreviewMouseLeftButtonDown;
                }
            }
        }

        private static void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                // The handler is removed before it is added because Loaded can fire more than once
                // for the same grid.
                dataGrid.PreviewMouseLeftButtonDown -= DataGrid_PreviewMouseLeftButtonDown;
                dataGrid.PreviewMouseLeftButtonDown += DataGrid_PreviewMouseLeftButtonDown;
            }
        }

        private static void DataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                dataGrid.PreviewMouseLeftButtonDown -= DataGrid_PreviewMouseLeftButtonDown;
            }
        }

        private static void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not DataGrid dataGrid)
                return;

            // The clicked element is resolved to its containing DataGridRow through FindParent.
            // Clicks that land outside a row, or on a row with no valid index, are ignored.
            DataGridRow dataGridRow = (e.OriginalSource as DependencyObject)
                ?.FindParent<DataGridRow>();
            if (dataGridRow == null)
                return;

            int clickedIndex = dataGridRow.GetIndex();
            if (clickedIndex < 0)
                return;

            bool isShiftPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            int? lastIndex = GetLastClickedIndex(dataGrid);

            if (isShiftPressed && lastIndex.HasValue)
            {
                // An anchor that is outside the current item count is replaced by the clicked row,
                // and nothing is selected.
                if (lastIndex.Value < 0 || lastIndex.Value >= dataGrid.Items.Count)
                {
                    SetLastClickedIndex(dataGrid, clickedIndex);
                    return;
                }

                int startIndex = lastIndex.Value;
                int endIndex = clickedIndex;

                // Example: with anchor 7 and a click on row 3, the loop runs over rows 3 to 7
                // inclusive, whichever was clicked first.
                if (startIndex > endIndex)
                {
                    (startIndex, endIndex) = (endIndex, startIndex);
                }

                // The anchor item's state, not the clicked item's, decides the outcome: a selected
                // anchor selects the whole range, and an unselected one deselects it. A null
                // result leaves everything unchanged and the click unhandled.
                bool? isSelected = ShiftSelectHelper.GetSelected(dataGrid.Items[lastIndex.Value]);
                if (!isSelected.HasValue)
                {
                    Debug.WriteLine("Not setting selection because IShiftSelect isn't implemented");
                    return;
                }

                for (int i = startIndex; i <= endIndex; i++)
                {
                    // Each item in the range goes through SetSelectionSilent, and
                    // NotifySelectionChanged then runs once for the first item of the range.
                    ShiftSelectHelper.SetSelectionSilent(dataGrid.Items[i], isSelected.Value);
                }

                ShiftSelectHelper.NotifySelectionChanged(dataGrid.Items[startIndex]);

                // Marking the event handled keeps the DataGrid's own click handling from acting on
                // it. The anchor is left as it was, so the next shift+click extends from the same
                // start.
                e.Handled = true;
            }
            else
            {
                SetLastClickedIndex(dataGrid, clickedIndex);
            }
        }
    }
}
