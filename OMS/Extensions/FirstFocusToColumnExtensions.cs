/*
 * Moves keyboard focus to a named element inside the first row of a DataGrid when NeedToFocus
 * turns true. If the first row's container exists and is loaded, focus moves at once. If the
 * container doesn't exist yet, LoadingRow is hooked; that handler unhooks itself and hooks the
 * first row's Loaded, which focuses the element only if NeedToFocus is still true then. The
 * element is looked up by the name held in FirstElementForFocusName on the grid.
 */
using OMS.View.Core.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Extensions
{
    public static class FirstFocusToColumnExtensions
    {
        public static readonly DependencyProperty FirstElementForFocusNameProperty = DependencyProperty.RegisterAttached(
        "FirstElementForFocusName", typeof(string),
        typeof(FirstFocusToColumnExtensions),
        new PropertyMetadata((string)null, OnElementForFocusNameChanged));

        public static void SetFirstElementForFocusName(UIElement element, string value)
        {
            element.SetValue(FirstElementForFocusNameProperty, value);
        }

        public static string GetFirstElementForFocusName(UIElement element)
        {
            return (string)element.GetValue(FirstElementForFocusNameProperty);
        }

        public static readonly DependencyProperty NeedToFocusProperty = DependencyProperty.RegisterAttached(
        "NeedToFocus", typeof(bool),
        typeof(FirstFocusToColumnExtensions),
        new PropertyMetadata(false, OnNeedToFocusChanged));

        public static void SetNeedToFocus(UIElement element, bool value)
        {
            element.SetValue(NeedToFocusProperty, value);
        }

        public static bool GetNeedToFocus(UIElement element)
        {
            return (bool)element.GetValue(NeedToFocusProperty);
        }

        private static void OnElementForFocusNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataGrid element)
            {
                // Setting the name already hooks LoadingRow, so the first generated row arms the
                // Loaded path even before NeedToFocus is set.
                element.LoadingRow += GridOnLoadingRow;
            }
        }

        private static void OnNeedToFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataGrid grid && GetNeedToFocus(grid))
            {
                // Only index 0 is looked at; ContainerFromIndex gives null while that row isn't
                // generated yet, as in an empty grid.
                var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(0);
                if (row != null && row.IsLoaded)
                {
                    ((FrameworkElement)row).FindChild(GetFirstElementForFocusName(grid)).Focus();
                }
                else if (row == null)
                {
                    // Removing before adding keeps a single subscription if this runs again before
                    // any row loads.
                    grid.LoadingRow -= GridOnLoadingRow;
                    grid.LoadingRow += GridOnLoadingRow;
                }
            }
        }

        /// <summary>
        /// Whichever row is loading, the Loaded hook goes on the container at index 0, and
        /// LoadingRow is dropped so later rows don't hook it again.
        /// </summary>
        private static void GridOnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            var dataGrid = (sender as DataGrid);
            (sender as DataGrid).LoadingRow -= GridOnLoadingRow;
            ((FrameworkElement)dataGrid.ItemContainerGenerator.ContainerFromIndex(0)).Loaded += RowOnLoaded;
        }

        private static void RowOnLoaded(object sender, RoutedEventArgs e)
        {
            var row = sender as DataGridRow;
            row.Loaded -= RowOnLoaded;
            // The grid is found by walking up from the row, because NeedToFocus and the name are
            // stored on the grid.
            var grid = row.FindParent<DataGrid>();
            if (GetNeedToFocus(grid))
            {
                row.FindChild(GetFirstElementForFocusName(grid)).Focus();
            }
        }
    }
}
