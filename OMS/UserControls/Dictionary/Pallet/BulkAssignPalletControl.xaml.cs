/*
 * Code-behind for a view that bulk-assigns items to pallets. Once loaded it puts focus in the
 * search box, and it answers close-confirmation queries with a message and a flag saying that
 * closing does not exit the application. Its event handlers take over scrolling, keep the current
 * row of each item grid visible, size a layout column to fit the unassigned grid and toggle a
 * popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.ViewModels.Dictionary.Pallet;
using System.Linq;
using System.Windows.Input;
using OMS.Resources;
using OMS.View.Core;

namespace OMS.UserControls.Dictionary.Pallet;

public partial class BulkAssignPalletControl : ICloseConfirmationWindow
{
    public BulkAssignPalletControl()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    /// <summary>
    /// Uses the view model's message when DataContext is a BulkAssignPalletMainViewModel whose
    /// message is not null; otherwise falls back to the resource string.
    /// </summary>
    public string Message => (DataContext as BulkAssignPalletMainViewModel)?.CloseConfirmationMessage ?? OMS.Resources.Dictionary.m_DoYouWantToCloseBulkAssignPallet;

    public bool CloseApplication => false;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SearchItemText.Focus();
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var scrollViewer = (ScrollViewer)sender;
        // Applies the raw wheel delta as the offset change, so a delta of 120 scrolls up by 120.
        // Marking the event handled keeps inner controls from scrolling as well.
        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        e.Handled = true;
    }

    private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
        e.Handled = true; // fixes scrolling so that the currentCell is not re-adjusted when a cell looses focus
    }

    private void DataGridCell_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        var width = window.ActualWidth;
        var lastIndex = UnassignedItemsGrid.Columns.Count - 1;
        var columnsWidth = UnassignedItemsGrid.Columns.ToList();
        columnsWidth.RemoveAt(lastIndex);
        // Sums every column width except the last one. For example, widths of 100, 150 and 80 give
        // 250 pixels for the column definition.
        var sum_a = columnsWidth.Sum(x => x.ActualWidth);
        UnscannedColumnDefinition.Width = new GridLength(sum_a, GridUnitType.Pixel);
        UnscannedColumnDefinition.MaxWidth = width - 130;
    }

    private void AssignedItemsGrid_OnCurrentCellChanged(object sender, System.EventArgs e)
    {
        if (sender is DataGrid grid && grid.CurrentItem != null)
        {
            grid.ScrollIntoView(grid.CurrentItem);
        }
    }

    private void UnassignedItemsGrid_OnCurrentCellChanged(object sender, System.EventArgs e)
    {
        if (sender is DataGrid grid && grid.CurrentItem != null)
        {
            grid.ScrollIntoView(grid.CurrentItem);
        }
    }

    private void NegativeTogglePopup(object sender, RoutedEventArgs e)
    {
        NegativePopup.IsOpen = !NegativePopup.IsOpen;
    }
}
