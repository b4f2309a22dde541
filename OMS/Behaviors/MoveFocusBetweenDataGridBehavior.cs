/*
 * Moves keyboard focus on plain Up and Down between TextBoxes in the same column of a DataGrid.
 * When the grid is one item of an outer ItemsControl, focus can also cross into the neighbouring
 * item's grid, wrapping from the last item to the first and back. After the grid loads, each time
 * its rows finish generating, every TextBox inside it gets a PreviewKeyDown handler. The handler
 * works out the target grid and row, skips unusable rows, selects the row, focuses the box and,
 * after a short delay, selects its text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Groups;

namespace OMS.Behaviors;

/// <summary>
/// Class used to attach to a <see cref="DataGrid"/>
/// to move the focus between the <see cref="DataGridRow"/>'s on UP and DOWN
/// </summary>
public class MoveFocusBetweenDataGridBehavior : Behavior<DataGrid>
{
    #region Overrides of Behavior
    /// <inheritdoc/>
    protected override void OnAttached()
    {
        // The weak event manager means the grid holds no strong reference to this behavior's
        // handler.
        WeakEventManager<DataGrid, RoutedEventArgs>.AddHandler(AssociatedObject, nameof(DataGrid.Loaded), AssociatedObjectOnLoaded);
    } 
    #endregion

    private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
    {
        WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(AssociatedObject.ItemContainerGenerator, nameof(AssociatedObject.ItemContainerGenerator.StatusChanged), ItemContainerGeneratorOnStatusChanged);
    }

    private void ItemContainerGeneratorOnStatusChanged(object? sender, EventArgs e)
    {
        // Rows can be generated again, for example under virtualization, so TextBoxes are hooked
        // again each time generation completes.
        if (AssociatedObject.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
        {
            Attach();
        }
    }

    private void Attach()
    {
        foreach (var element in AssociatedObject.FindVisualChildren<TextBox>())
        {
            var uiElement = (UIElement)element;
            
            // Removing the handler before adding it keeps boxes that were already hooked from
            // reacting twice.
            uiElement.PreviewKeyDown -= OnPreviewKeyDown;
            uiElement.PreviewKeyDown += OnPreviewKeyDown;
        }
    }

    private async void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.OriginalSource is not TextBox inputElement)
            return;

        // Only unmodified Up or Down act. With Shift, Ctrl or other modifiers the key gets its
        // normal handling.
        if ((e.Key is not Key.Down and not Key.Up) || Keyboard.Modifiers != ModifierKeys.None)
            return;

        // While an AutoComplete drop-down is open, the arrows stay with that drop-down.
        if (Exclude(inputElement))
            return;

        var dataGridCell = inputElement.FindParent<DataGridCell>();

        // The outer ItemsControl and the item this grid shows (its parent's DataContext) locate
        // this grid among its siblings. Without them, both counts stay 0.
        var itemsControl = AssociatedObject?.Parent?.FindParent<ItemsControl>();
        var currentItem = (AssociatedObject?.Parent as FrameworkElement)?.DataContext;

        var currentIndex = 0;
        var totalItems = 0;

        if (itemsControl is not null && currentItem is not null)
        {
            // Worked example: with items [A, B, C] and this grid showing B, currentIndex is 1 and
            // totalItems is 3.
            currentIndex = itemsControl.ItemsSource?.Cast<object>()?.ToList()?.IndexOf(currentItem) ?? 0;
            totalItems = itemsControl.ItemsSource?.Cast<object>()?.ToList()?.Count ?? 0;
        }

        if (Equals(dataGridCell, null))
            return;

        int cellColumnIndex = dataGridCell.Column.DisplayIndex;
        var rowContainingCell = (DataGridRow?)DataGridRow.GetRowContainingElement(dataGridCell);

        if (Equals(rowContainingCell, null))
            return;

        var rowIndex = rowContainingCell.GetIndex();

        var increase = e.Key == Key.Up ? -1 : 1;
        int rowTryIndex = rowIndex + increase;

        var newItemControlIndex = currentIndex;
        var moveToPrevAtBegin = false;

        // Stepping past the last row targets the next outer item, entered at its top. Stepping
        // before the first row targets the previous item, entered at its bottom.
        if (rowTryIndex > AssociatedObject.ItemContainerGenerator.Items.Count -1)
        {
            newItemControlIndex = newItemControlIndex + 1;
            moveToPrevAtBegin = true;
        }
        else if (rowTryIndex < 0)
        {
            newItemControlIndex = newItemControlIndex - 1;
            moveToPrevAtBegin = false;
        }

        // Wraps around: with 3 items, Down from the last row of item 2 gives 3, which becomes 0,
        // so focus enters item 0's grid at the top.
        if (newItemControlIndex < 0)
        {
            newItemControlIndex = totalItems - 1;
            moveToPrevAtBegin = false;
        }
        else if (newItemControlIndex > totalItems -1)
        {
            newItemControlIndex = 0;
            moveToPrevAtBegin = true;
        }

        DataGrid parentDataGrid = AssociatedObject;

        // For a lone grid, Up from row 0 gives -1 and the check below returns, and Down from the
        // last row finds no container and returns, so focus stays put.
        if (!((itemsControl is null) && (totalItems == 0)))
        {
            var parentContainer = itemsControl?.ItemContainerGenerator.ContainerFromIndex(newItemControlIndex);

            if (parentContainer is not null)
            {
                // The first DataGrid in the target item's container becomes the target. When the
                // item changed, the row is reset to its first or last row, for example row 4 of a
                // 5-row grid when moving Up.
                parentDataGrid = FindFirstElementInVisualTree<DataGrid>(parentContainer) ?? parentDataGrid;
                
                var childDataGrid = FindFirstElementInVisualTree<DataGrid>(parentContainer);

                if (childDataGrid is not null)
                {
                    parentDataGrid = childDataGrid;

                    if (newItemControlIndex != currentIndex)
                    {
                        var childCounts = parentDataGrid.ItemContainerGenerator.Items.Count;

                        rowTryIndex = moveToPrevAtBegin ? 0 : childCounts - 1;
                    }
                }
            }
        }

        if ((rowTryIndex > parentDataGrid.ItemContainerGenerator.Items.Count) || rowTryIndex <= -1)
            return;

        DataGridRow? row = null;
        TextBox? newFocus = null;

        // Steps in the same direction past hidden rows, group footer rows and rows with no usable
        // TextBox in the column. A row that has not been generated yields null and is also
        // skipped.
        while (true)
        {
            row = parentDataGrid.ItemContainerGenerator.ContainerFromIndex(rowTryIndex) as DataGridRow;

            if (row is not null)
            {
                if (row.Visibility != Visibility.Visible || row.DataContext is IGroupFooterItem)
                {
                    rowTryIndex = rowTryIndex + increase;
                    continue;
                }
            }

            newFocus = GetInputElement(row!, cellColumnIndex);

            if (newFocus is not null)
                break;

            rowTryIndex = rowTryIndex + increase;

            if (rowTryIndex > parentDataGrid.ItemContainerGenerator.Items.Count ||
                rowTryIndex <= -1)
                return;
        }

        // Selecting the row first keeps the grid's selection on the same row as the focused box.
        parentDataGrid.SelectedIndex = rowTryIndex;
        newFocus.Focus();

        e.Handled = true;

        // The text is selected 50 ms later, after the key handling has finished.
        await Task.Delay(50);

        newFocus.SelectAll();
    }

    private DataGridCell? GetCell(DataGridRow row, int columnIndex = 0)
    {
        var presenter = row?.FindVisualChildren<DataGridCellsPresenter>().FirstOrDefault();
        if (Equals(presenter, null))
            return null;

        // If column virtualization has not created the cell, the row and column are scrolled into
        // view in the grid that owns the row, which may be a sibling grid, and the lookup is tried
        // once more.
        var cell = (DataGridCell?)presenter!.ItemContainerGenerator.ContainerFromIndex(columnIndex);

        if (Equals(cell, null))
        {
            var ownerGrid = ItemsControl.ItemsControlFromItemContainer(row) as DataGrid ?? AssociatedObject;
            ownerGrid.ScrollIntoView(row!.Item, ownerGrid.Columns[columnIndex]);
            cell = (DataGridCell?)presenter!.ItemContainerGenerator.ContainerFromIndex(columnIndex);
        }

        return cell;
    }

    private bool Exclude(DependencyObject uiElement)
    {
        var autoComplete = uiElement.FindParent<AutoComplete>();

        if(autoComplete is not null && autoComplete.IsDropDownOpen)
            return true;

        return false;
    }

    private TextBox? GetInputElement(DataGridRow row, int columnIndex = 0)
    {
        if (Equals(row, null))
            return null;

        // Uses the first TextBox in the cell that is visible, focusable and hit-test visible.
        return GetCell(row, columnIndex)?.FindVisualChildren<TextBox>().ToList().FirstOrDefault(x=>x.Visibility == Visibility.Visible && x.Focusable && x.IsHitTestVisible);
    }

    /// <summary>
    /// Depth-first search in child order. Each child is tested before its own subtree is searched,
    /// and the first match ends the search.
    /// </summary>
    private T? FindFirstElementInVisualTree<T>(DependencyObject? parentElement) where T : DependencyObject
    {
        var childrenCount = VisualTreeHelper.GetChildrenCount(parentElement);

        if (childrenCount == 0)
            return null;

        for (int i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parentElement, i);

            if (child != null && child is T)
            {
                return (T?)child;
            }
            else
            {
                var foundChild = FindFirstElementInVisualTree<T>(child);
                if (foundChild != null)
                    return foundChild;
            }
        }

        return null;
    }
}
