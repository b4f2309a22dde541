/*
 * Adds shift+click range selection to a DevExpress GridControl whose View is a TableView, working
 * on row handles and the row objects behind them. The attached property is set on the GridControl,
 * but the mouse handler goes on its TableView. Loaded and Unloaded attach and detach that handler,
 * so it is present only while the grid is loaded. The anchor handle is stored on the grid, and a
 * shift+click applies the anchor row's selected state to every row from the anchor to the clicked
 * row through ShiftSelectHelper.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;

namespace OMS.View.Core.Behaviors
{
    /// <summary>
    /// Attached behavior that adds shift+click range selection to a DevExpress GridControl/TableView.
    /// Usage: <c>DxGridShiftSelectBehavior.EnableShiftSelection="True"</c>
    /// </summary>
    public class DxGridShiftSelectBehavior
    {
        /// <summary>
        /// Holds the anchor row handle from the last plain click, stored on the GridControl. It is
        /// null until such a click.
        /// </summary>
        private static readonly DependencyProperty LastClickedRowHandleProperty =
            DependencyProperty.RegisterAttached("LastClickedRowHandle", typeof(int?),
                typeof(DxGridShiftSelectBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty EnableShiftSelectionProperty =
            DependencyProperty.RegisterAttached("EnableShiftSelection", typeof(bool),
                typeof(DxGridShiftSelectBehavior), new PropertyMetadata(false, OnEnableShiftSelectionChanged));

        public static bool GetEnableShiftSelection(DependencyObject element) =>
            (bool)element.GetValue(EnableShiftSelectionProperty);

        public static void SetEnableShiftSelection(DependencyObject element, bool value) =>
            element.SetValue(EnableShiftSelectionProperty, value);

        private static int? GetLastClickedRowHandle(DependencyObject element) =>
            (int?)element.GetValue(LastClickedRowHandleProperty);

        private static void SetLastClickedRowHandle(DependencyObject element, int? value) =>
            element.SetValue(LastClickedRowHandleProperty, value);

        private static void OnEnableShiftSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not GridControl gridControl)
                return;

            // Clearing everything first means that setting true twice leaves a single
            // subscription, and setting false removes all of them.
            gridControl.Loaded -= GridControl_Loaded;
            gridControl.Unloaded -= GridControl_Unloaded;
            DetachHandler(gridControl);

            if ((bool)e.NewValue)
            {
                gridControl.Loaded += GridControl_Loaded;
                gridControl.Unloaded += GridControl_Unloaded;
                if (gridControl.IsLoaded)
                {
                    AttachHandler(gridControl);
                }
            }
        }

        private static void GridControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is GridControl gridControl)
            {
                AttachHandler(gridControl);
            }
        }

        private static void GridControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is GridControl gridControl)
            {
                DetachHandler(gridControl);
            }
        }

        /// <summary>
        /// Only a TableView receives the handler, so for any other view type the behavior does
        /// nothing.
        /// </summary>
        private static void AttachHandler(GridControl gridControl)
        {
            if (gridControl.View is TableView tableView)
            {
                // Removing before adding keeps a single subscription when Loaded fires again.
                tableView.PreviewMouseLeftButtonDown -= TableView_PreviewMouseLeftButtonDown;
                tableView.PreviewMouseLeftButtonDown += TableView_PreviewMouseLeftButtonDown;
            }
        }

        private static void DetachHandler(GridControl gridControl)
        {
            if (gridControl.View is TableView tableView)
            {
                tableView.PreviewMouseLeftButtonDown -= TableView_PreviewMouseLeftButtonDown;
            }
        }

        private static void TableView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not TableView tableView)
                return;

            var grid = tableView.Grid;
            if (grid == null)
                return;

            // The pointer position is hit-tested against the view to find the clicked row. Clicks
            // that do not hit a row, such as headers or empty space, are ignored.
            var hitInfo = tableView.CalcHitInfo(e.GetPosition(tableView));
            if (hitInfo.HitTest != TableViewHitTest.Row)
                return;

            int clickedRowHandle = hitInfo.RowHandle;
            // Negative handles, which DevExpress uses for group rows and other non-data rows, are
            // skipped and do not become anchors.
            if (clickedRowHandle < 0)
                return;

            bool isShiftPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            int? lastHandle = GetLastClickedRowHandle(grid);

            if (isShiftPressed && lastHandle.HasValue)
            {
                // VisibleRowCount serves as the upper bound. An anchor at or beyond it is replaced
                // by the clicked row, and nothing is selected.
                if (lastHandle.Value < 0 || lastHandle.Value >= grid.VisibleRowCount)
                {
                    SetLastClickedRowHandle(grid, clickedRowHandle);
                    return;
                }

                int startHandle = lastHandle.Value;
                int endHandle = clickedRowHandle;

                // Example: with anchor 10 and a click on handle 4, the loop covers handles 4 to 10
                // inclusive, in either click order.
                if (startHandle > endHandle)
                {
                    (startHandle, endHandle) = (endHandle, startHandle);
                }

                // The anchor row's state sets the target for the whole range. A null result from
                // GetSelected ends the click without changing any rows and without handling the
                // event.
                var lastItem = grid.GetRow(lastHandle.Value);
                bool? isSelected = ShiftSelectHelper.GetSelected(lastItem);
                if (!isSelected.HasValue)
                {
                    Debug.WriteLine("Not setting selection because IShiftSelect isn't implemented");
                    return;
                }

                for (int rowHandle = startHandle; rowHandle <= endHandle; rowHandle++)
                {
                    // Each row in the range goes through SetSelectionSilent, and
                    // NotifySelectionChanged then runs once for the first row of the range.
                    ShiftSelectHelper.SetSelectionSilent(grid.GetRow(rowHandle), isSelected.Value);
                }

                ShiftSelectHelper.NotifySelectionChanged(grid.GetRow(startHandle));

                // Marking the event handled keeps the grid's own click handling from acting on it.
                // The anchor is left as it was, so another shift+click extends from the same
                // start.
                e.Handled = true;
            }
            else
            {
                SetLastClickedRowHandle(grid, clickedRowHandle);
            }
        }
    }
}
