/*
 * Attaches behaviors to WPF DataGrids, their rows and a DevExpress GridControl through attached
 * properties. The change callbacks of these properties subscribe static handlers to control
 * events. Sorting, infinite scrolling, double clicks and selection are turned into view-model
 * commands or attached-property updates, while other properties copy row context menus, move focus
 * or scroll to the selection. The handlers keep no state of their own: each one reads the current
 * attached values from the sender, or from its DataGrid ancestor, when the event fires. Several
 * callbacks remove a handler before adding it, so setting the same property again leaves a single
 * subscription.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using OMS.Domain.Base;
using OMS.View.Core.Controls;
using OMS.Shared.Common.Enums;

namespace OMS.View.Core.Extensions;

/// <summary>
/// Provides attached behaviors for Controls (especially the DataGrid) via WPF DependencyProperties.
/// </summary>
public class DataGridExtensions
{
    /// <summary>
    /// This property is meant to execute a sort command when a column of the DataGrid is sorted.
    /// </summary>
    public static readonly DependencyProperty SortCommandProperty = DependencyProperty.RegisterAttached(
        "SortCommand",
        typeof(ICommand),
        typeof(DataGridExtensions),
        new PropertyMetadata(OnSortCommandChanged)
    );

    /// <summary>
    /// This property is meant to raise a scroll changed command when the DataGrid is scrolled down beyond the InfiniteScrollDiffCoefficient.
    /// </summary>
    public static readonly DependencyProperty ScrollChangedCommandProperty = DependencyProperty.RegisterAttached(
        "ScrollChangedCommand",
        typeof(ICommand),
        typeof(DataGridExtensions),
        new PropertyMetadata(null, OnScrollChangedCommandChanged));

    /// <summary>
    /// This property is meant to raise a double click command on a DataGridRow.
    /// </summary>
    public static DependencyProperty DoubleClickCommandProperty =
        DependencyProperty.RegisterAttached("DoubleClickCommand", typeof(ICommand), typeof(DataGridExtensions), new PropertyMetadata(DoubleClick_PropertyChanged));

    /// <summary>
    /// Specifies whether the row ContexMenu should be copied to ContextMenus of its all children elements.
    /// </summary>
    public static readonly DependencyProperty TakeContextMenuFromRowProperty = DependencyProperty.RegisterAttached(
        "TakeContextMenuFromRow",
        typeof(bool),
        typeof(DataGridExtensions),
        new PropertyMetadata(false, OnTakeContextMenuFromRowChanged));

    /// <summary>
    /// Specifies whether a row is selected when it is pressed with the left or right mouse button.
    /// </summary>
    public static DependencyProperty SelectOnClickProperty = DependencyProperty.RegisterAttached("SelectOnClick",
        typeof(bool),
        typeof(DataGridExtensions),
        new PropertyMetadata(SelectOnClickChanged));

    /// <summary>
    /// Specifies whether to clear column sorting or not.
    /// </summary>
    public static readonly DependencyProperty IsSortedProperty = DependencyProperty.RegisterAttached("IsSorted", typeof(bool), typeof(DataGridExtensions), new PropertyMetadata(true, OnIsSortedChanged));


    /// <summary>
    /// Specifies whether the DataGrid is focused when its selected item changes.
    /// </summary>
    public static readonly DependencyProperty AutoFocusOnSelectedItemChangedProperty = DependencyProperty.RegisterAttached("AutoFocusOnSelectedItemChanged",
        typeof(bool),
        typeof(DataGridExtensions),
        new PropertyMetadata(false, TrackSelectionChanged));

    /// <summary>
    /// Specifies whether the DataGrid is scrolled to its selected item when the selection changes.
    /// </summary>
    public static readonly DependencyProperty AutoScrollToSelectedItemProperty = DependencyProperty.RegisterAttached("AutoScrollToSelectedItem",
        typeof(bool),
        typeof(DataGridExtensions),
        new PropertyMetadata(false, AutoScrollToSelectedItemChanged));

    /// <summary>
    /// Specifies whether to prevent double clicking (e. g. on the settings DataGrid a selected element should not be removed on a double click.
    /// </summary>
    public static readonly DependencyProperty PreventDoubleClickProperty = DependencyProperty.RegisterAttached(
        "PreventDoubleClick",
        typeof(bool),
        typeof(DataGridExtensions),
        new PropertyMetadata(false));

    /// <summary>
    /// Defines the scroll difference coefficient to be reached (min 0, max 1) to trigger the ScrollChanged.
    /// </summary>
    public static readonly DependencyProperty InfiniteScrollDiffCoefficientProperty = DependencyProperty.RegisterAttached("InfiniteScrollDiffCoefficient", typeof(double), typeof(DataGridExtensions),
        new PropertyMetadata(0.6));

    /// <summary>
    /// Holds the item most recently selected on its own in the grid. It is written by the selection
    /// handler that AutoFocusOnSelectedItemChanged installs, and each change of it focuses the
    /// DataGrid.
    /// </summary>
    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(DataGridExtensions),
        new PropertyMetadata(SelectedItemChanged));

    /// <summary>
    /// When set to true on a DataGridRow, a left press on that row moves keyboard focus through the
    /// row to the next element.
    /// </summary>
    public static readonly DependencyProperty HandleRowDetailsProperty = DependencyProperty.RegisterAttached("HandleRowDetails", typeof(bool), typeof(DataGridExtensions),
        new PropertyMetadata(false, HandleRowDetailsChanged));

    /// <summary>
    /// Stores a flag with no change callback, so setting it only changes the value that bindings or
    /// styles read.
    /// </summary>
    public static readonly DependencyProperty AlternateBoolValueProperty = DependencyProperty.RegisterAttached("AlternateBoolValue", typeof(bool), typeof(DataGridExtensions), new PropertyMetadata(false));

    public static bool GetAlternateBoolValue(DependencyObject element)
    {
        return (bool)element.GetValue(AlternateBoolValueProperty);
    }

    public static void SetAlternateBoolValue(DependencyObject element, bool value)
    {
        element.SetValue(AlternateBoolValueProperty, value);
    }

    public static bool GetHandleRowDetails(DependencyObject element)
    {
        return (bool)element.GetValue(HandleRowDetailsProperty);
    }

    public static void SetHandleRowDetails(DependencyObject element, bool value)
    {
        element.SetValue(HandleRowDetailsProperty, value);
    }

    public static bool GetIsSorted(DependencyObject element)
    {
        return (bool)element.GetValue(IsSortedProperty);
    }

    public static void SetIsSorted(DependencyObject element, bool value)
    {
        element.SetValue(IsSortedProperty, value);
    }

    public static void SetInfiniteScrollDiffCoefficient(DependencyObject element, double value)
    {
        element.SetValue(InfiniteScrollDiffCoefficientProperty, value);
    }

    public static double GetInfiniteScrollDiffCoefficient(DependencyObject element)
    {
        return (double)element.GetValue(InfiniteScrollDiffCoefficientProperty);
    }

    public static void SetDoubleClickCommand(UIElement element, ICommand value)
    {
        element.SetValue(DoubleClickCommandProperty, value);
    }

    public static ICommand GetDoubleClickCommand(UIElement element)
    {
        return (ICommand)element.GetValue(DoubleClickCommandProperty);
    }

    public static void SetPreventDoubleClick(UIElement element, bool value)
    {
        element.SetValue(PreventDoubleClickProperty, value);
    }

    public static bool GetPreventDoubleClick(UIElement element)
    {
        return (bool)element.GetValue(PreventDoubleClickProperty);
    }

    public static void SetSortCommand(DependencyObject element, ICommand value)
    {
        element.SetValue(SortCommandProperty, value);
    }

    public static ICommand GetSortCommand(DependencyObject element)
    {
        return (ICommand)element.GetValue(SortCommandProperty);
    }

    public static void SetScrollChangedCommand(DependencyObject element, ICommand value)
    {
        element.SetValue(ScrollChangedCommandProperty, value);
    }

    public static ICommand GetScrollChangedCommand(DependencyObject element)
    {
        return (ICommand)element.GetValue(ScrollChangedCommandProperty);
    }

    public static bool GetTakeContextMenuFromRow(DependencyObject element)
    {
        return (bool)element.GetValue(TakeContextMenuFromRowProperty);
    }

    public static void SetTakeContextMenuFromRow(DependencyObject element, bool value)
    {
        element.SetValue(TakeContextMenuFromRowProperty, value);
    }

    public static void SetSelectOnClick(DependencyObject element, bool value)
    {
        element.SetValue(SelectOnClickProperty, value);
    }

    public static bool GetSelectOnClick(DependencyObject element)
    {
        return (bool)element.GetValue(SelectOnClickProperty);
    }

    public static bool GetAutoFocusOnSelectedItemChanged(UIElement element)
    {
        return (bool)element.GetValue(AutoFocusOnSelectedItemChangedProperty);
    }

    public static void SetAutoFocusOnSelectedItemChanged(UIElement element, bool value)
    {
        element.SetValue(AutoFocusOnSelectedItemChangedProperty, value);
    }

    public static bool GetAutoScrollToSelectedItem(UIElement element)
    {
        return (bool)element.GetValue(AutoScrollToSelectedItemProperty);
    }

    public static void SetAutoScrollToSelectedItem(UIElement element, bool value)
    {
        element.SetValue(AutoScrollToSelectedItemProperty, value);
    }

    public static object GetSelectedItem(UIElement element)
    {
        return element.GetValue(SelectedItemProperty);
    }


    public static void SetSelectedItem(UIElement element, object value)
    {
        element.SetValue(SelectedItemProperty, value);
    }

    /// <summary>
    /// Only DataGridRow targets are wired. The handler is added just when a command appears where
    /// there was none, so swapping one command for another keeps a single subscription, and the
    /// handler looks up whichever command is current at click time.
    /// </summary>
    private static void DoubleClick_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DataGridRow element)
            return;

        if (e.NewValue != null && e.OldValue == null)
            element.AddHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(DataGrid_MouseDoubleClick));
        else if (e.NewValue == null)
            element.RemoveHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(DataGrid_MouseDoubleClick));
    }

    private static void DataGrid_MouseDoubleClick(object sender, RoutedEventArgs e)
    {
        if (sender is DataGridRow dataGridRow)
        {
            //If prevent double click property is set, skip
            if (GetPreventDoubleClick(dataGridRow))
            {
                return;
            }

            // The row's Item, its bound data object, is the parameter for both CanExecute and
            // Execute.
            var cmd = GetDoubleClickCommand(dataGridRow);
            if (cmd.CanExecute(dataGridRow.Item))
            {
                cmd.Execute(dataGridRow.Item);
            }
        }
    }

    private static void OnIsSortedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DataGrid dataGrid)
        {
            return;
        }

        // Only a change to false has an effect: it clears every column's SortDirection, which
        // removes the sort arrows. Setting true again restores nothing.
        if (e.NewValue is bool isSorted && !isSorted)
        {
            foreach (var dataGridColumn in dataGrid.Columns)
            {
                dataGridColumn.SortDirection = null;
            }
        }
    }

    /// <summary>
    /// Unsubscribing first keeps repeated assignments of the command from stacking duplicate
    /// handlers.
    /// </summary>
    private static void OnSortCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Removing the handler before adding it keeps repeated assignments from stacking handlers.
        // The handler is kept even when the command is cleared, and it then finds no command to
        // run.
        if (d is not DataGrid dataGrid)
            return;

        dataGrid.Sorting -= Sort_Changed;
        dataGrid.Sorting += Sort_Changed;
    }

    private static void Sort_Changed(object sender, DataGridSortingEventArgs e)
    {
        // Marking the event handled stops the DataGrid from sorting its own items, so the ordering
        // is left to the sort command and the code below only updates the column's arrow.
        e.Handled = true;

        var column = e.Column;

        SortModel sortModel;
        // The direction cycles with each click: unsorted goes to Ascending, Ascending to
        // Descending, and Descending back to Ascending. Three clicks on an unsorted column
        // therefore give Ascending, Descending, Ascending.
        if (e.Column.SortDirection == null)
        {
            e.Column.SortDirection = ListSortDirection.Ascending;
        }
        else
        {
            if (e.Column.SortDirection == ListSortDirection.Ascending)
            {
                e.Column.SortDirection = ListSortDirection.Descending;
            } 
            else
            {
                e.Column.SortDirection = ListSortDirection.Ascending;
            }
        }

        var cmd = GetSortCommand(sender as DataGrid);

        // The model carries the column's SortMemberPath as the order key and maps the WPF
        // direction onto the domain OrderDirection enum. With no SortCommand set, the new arrow is
        // still shown but nothing is executed.
        sortModel = new SortModel
        {
            OrderBy = column.SortMemberPath,
            OrderDirection = e.Column.SortDirection == ListSortDirection.Ascending ? OrderDirection.Ascending : OrderDirection.Descending
        };
        
        cmd?.Execute(sortModel);
    }

    private static void OnScrollChangedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Accepts either a DataGrid, whose first ScrollViewer in the visual tree is used, or a
        // ScrollViewer directly.
        ScrollViewer scrollViewer = null;
        if (d is DataGrid dataGrid)
        {
            scrollViewer = dataGrid.FindVisualChildren<ScrollViewer>().FirstOrDefault();
            
            // Before its template is applied, the grid has no ScrollViewer yet. Hooking is
            // therefore deferred to Loaded, IsVisibleChanged and Unloaded, which look the viewer
            // up again once the visual tree exists.
            if (scrollViewer == null)
            {
                dataGrid.Loaded += DataGrid_Loaded;
                dataGrid.Unloaded += DataGrid_Unloaded;
                dataGrid.IsVisibleChanged += DataGrid_IsVisibleChanged;
                return;
            }
        }
        else if (d is ScrollViewer viewer)
        {
            scrollViewer = viewer;
        }

        if (scrollViewer == null)
            return;

        // Removing before adding keeps one ScrollChanged subscription when the command is
        // replaced, and clearing the command detaches it.
        if (e.NewValue != null)
        {
            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
            scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
        }
        else if (e.OldValue != null)
        {
            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
        }
    }

    private static void DataGrid_Unloaded(object sender, RoutedEventArgs e)
    {
        // Detaches from the viewer found at unload time, and Loaded attaches again if the grid
        // returns to the tree.
        var scrollViewer = (sender as DataGrid)?.FindVisualChildren<ScrollViewer>().FirstOrDefault();
        if (scrollViewer == null)
            return;

        scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
    }

    private static void DataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        var scrollViewer = (sender as DataGrid)?.FindVisualChildren<ScrollViewer>().FirstOrDefault();
        if (scrollViewer == null)
            return;

        scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
        scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
    }

    private static void DataGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        var dataGrid = sender as DataGrid;

        // The 50 ms delay gives the visual tree time to be generated after the visibility change.
        // The continuation is scheduled on the synchronization context captured here, so it runs
        // on the UI thread that owns the grid.
        _ = Task.Delay(50).ContinueWith(_ =>
        {
            var scrollViewer = dataGrid?.FindVisualChildren<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null)
                return;

            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
            scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;

        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private static void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        if (sender is not ScrollViewer scrollViewer)
        {
            return;
        }

        // The coefficient and the command are read from the DataGrid ancestor when there is one,
        // otherwise from the ScrollViewer itself. The second command lookup on the viewer also
        // covers a grid that has no command set.
        var dependencyObject = scrollViewer?.FindParent<DataGrid>() as DependencyObject;

        // Only downward scrolling counts. A ScrollableHeight of zero, where the content fits the
        // viewport, is skipped, which also keeps the division below from dividing by zero.
        if (e.VerticalChange > 0 && scrollViewer is { ScrollableHeight: > 0 })
        {
            // The ratio is how far down the content has been scrolled. With VerticalOffset 700 and
            // ScrollableHeight 1000 it is 0.7, which exceeds the default coefficient 0.6 and runs
            // the command with the ScrollChangedEventArgs. Each further downward scroll above the
            // threshold runs it again.
            var percentage = Math.Abs(scrollViewer.VerticalOffset / scrollViewer.ScrollableHeight);
            if (percentage > GetInfiniteScrollDiffCoefficient(dependencyObject ?? scrollViewer))
            {
                (GetScrollChangedCommand(dependencyObject ?? scrollViewer) ?? GetScrollChangedCommand(scrollViewer))?.Execute(e);
            }
        }
    }

    private static void SelectOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DataGrid dataGrid)
            return;

        // Both buttons share one handler. Removing both first means true installs them once and
        // false leaves none. The Preview events tunnel, so the selection is set before the grid's
        // own mouse handling.
        dataGrid.PreviewMouseLeftButtonDown -= OnDataGridPreviewMouseButtonDown;
        dataGrid.PreviewMouseRightButtonDown -= OnDataGridPreviewMouseButtonDown;
        if (e.NewValue is true)
        {
            dataGrid.PreviewMouseLeftButtonDown += OnDataGridPreviewMouseButtonDown;
            dataGrid.PreviewMouseRightButtonDown += OnDataGridPreviewMouseButtonDown;
        }
    }

    private static void OnDataGridPreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
    {
        var originalSouce = e.OriginalSource as DependencyObject;

        // A press inside a CheckBox marked with PreventDataGridSelectionOnClick leaves the
        // selection unchanged.
        var dataGridCellContentParent = originalSouce.FindParent<CheckBox>();
        if (dataGridCellContentParent != null)
        {
            if (PreventDataGridSelectionExtension.GetPreventDataGridSelectionOnClick(dataGridCellContentParent))
            {
                return;
            }
        }

        // Walks up from the clicked element to the DataGridRow that contains it. A press outside
        // any row ends with null and selects nothing.
        while (originalSouce != null && originalSouce is not DataGridRow)
        {
            originalSouce = originalSouce.FindParent<DataGridRow>();
        }

        if (originalSouce == null)
            return;

        var row = originalSouce as DataGridRow;

        var dataGrid = sender as DataGrid;
        if (dataGrid != null)
        {
            // The row's DataContext, its data item, becomes the grid's SelectedItem, so a right
            // press also selects the row it hits.
            dataGrid.SelectedItem = row.DataContext;
        }
    }

    private static void OnTakeContextMenuFromRowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement element)
        {
            // Finding the parent row needs the element to be in the visual tree, so an unloaded
            // element waits for Loaded. That handler stays attached and copies the menu again on
            // each later Loaded.
            if (!element.IsLoaded)
            {
                // to avoid Parent is null Exception
                RoutedEventHandler loadedHandler = null;
                loadedHandler = new RoutedEventHandler((sender, args) =>
                {
                    TrySetContextMenu(element);
                });
                element.Loaded += loadedHandler;
            }
            else
            {
                TrySetContextMenu(element);
            }
        }
    }

    private static void TrySetContextMenu(FrameworkElement element)
    {
        DataGridRow row = element.FindParent<DataGridRow>();
        if (row?.ContextMenu != null)
        {
            // The element shares the row's ContextMenu instance rather than getting its own. An
            // element outside any row, or a row without a menu, keeps its current menu.
            element.ContextMenu = row.ContextMenu;
        }
    }

    private static void TrackSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DataGrid dataGrid)
            return;

        // Subscribes the handler that copies a single new selection into the attached
        // SelectedItem. The SelectedItem callback then focuses the grid, which is how auto-focus
        // on selection works.
        dataGrid.SelectionChanged += DataGridOnSelectionChanged;
    }

    private static void AutoScrollToSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DataGrid dataGrid)
            return;

        // Removing first keeps one subscription, and only true adds it again.
        dataGrid.SelectionChanged -= AutoScrollToSelectedItemDataGridOnSelectionChanged;
        if (e.NewValue is true)
            dataGrid.SelectionChanged += AutoScrollToSelectedItemDataGridOnSelectionChanged;
    }

    /// <summary>
    /// Scroll the DataGrid to the current selected row (even if the current selected row is an existing item of the DataGrid that was out of DataGrid's view (such an item can be seen only after using scrollbar)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void AutoScrollToSelectedItemDataGridOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is DataGrid dataGrid)
        {
            // IndexOf gives -1 when nothing is selected. In that case the loop is skipped and the
            // grid only scrolls to the top.
            var selectedItemIndex = dataGrid.Items.IndexOf(dataGrid.SelectedItem);
            
            // The ScrollViewer is expected as the child of the Decorator that is the grid's first
            // visual child. With any other template the method returns without scrolling.
            var viewer = VisualTreeHelper.GetChild(dataGrid, 0) as Decorator;

            if (viewer?.Child is not ScrollViewer scroller)
                return;

            // Scrolling to the top and then stepping one line per preceding item reaches the
            // selected row, including rows that were out of view. For index 5 this makes five
            // LineDown calls.
            scroller.ScrollToTop();

            for (int i = 0; i < selectedItemIndex; i++)
            {
                scroller.LineDown();
            }
        }
    }

    private static void DataGridOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is DataGrid dataGrid)
        {
            // Only a change that adds exactly one item is copied. A deselection, which adds none,
            // or an addition of several items leaves SelectedItem as it was.
            if (e.AddedItems.Count == 1)
            {
                var selectedItem = e.AddedItems[0];
                SetSelectedItem(dataGrid, selectedItem);
            }
        }
    }

    private static void SelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DataGrid dataGrid)
            return;

        // Any change of the attached SelectedItem on a DataGrid focuses the grid, whether it was
        // set by the selection handler or by a binding.
        dataGrid.Focus();
    }

    private static void HandleRowDetailsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Subscribes only when the value is set to true; setting false adds nothing.
        if (d is DataGridRow row && (bool)e.NewValue)
        {
            row.PreviewMouseLeftButtonDown += OnRowPreviewMouseLeftButtonDown;
        }
    }

    private static void OnRowPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is not DataGridRow row)
            return;

        // The row is made focusable so it can take focus first. MoveFocus with Next then hands
        // keyboard focus from the row to the next element in tab order.
        row.Focusable = true;
        row.Focus();

        var request = new TraversalRequest(FocusNavigationDirection.Next);
        if (Keyboard.FocusedElement is UIElement focusedElement)
        {
            focusedElement.MoveFocus(request);
        }
    }


    /// <summary>
    /// Takes effect only on a DevExpress GridControl, whose PreviewKeyDown then lets Enter insert a
    /// line break in a notes text box.
    /// </summary>
    public static readonly DependencyProperty AcceptReturnOnNotesProperty = DependencyProperty.RegisterAttached("AcceptReturnOnNotes",
        typeof(bool),
        typeof(DataGridExtensions),
        new PropertyMetadata(false, OnAcceptReturnOnNotesChanged));

    /// <summary>
    /// Enables Entering New Lines ("\n") in Notes column (because it is a multiline first column, the key Enter triggers the EditCurrentCell method of the cell).
    /// </summary>
    /// <param name="element">DataGrid element.</param>
    public static bool GetAcceptReturnOnNotes(DependencyObject element)
    {
        return (bool)element.GetValue(AcceptReturnOnNotesProperty);
    }

    /// <summary>
    /// Enables Entering New Lines ("\n") in Notes column (because it is a multiline first column, the key Enter triggers the EditCurrentCell method of the cell, so the value of the cell doesn't change).
    /// </summary>
    /// <param name="element">DataGrid element.</param>
    /// <param name="value">Specifies whether to accept pressing Enter on a notes column.</param>
    public static void SetAcceptReturnOnNotes(DependencyObject element, bool value)
    {
        element.SetValue(AcceptReturnOnNotesProperty, value);
    }

    /// <summary>
    /// Only a GridControl is handled. The handler is removed when the property is set to false,
    /// and setting the property to true again does not add a second one.
    /// </summary>
    private static void OnAcceptReturnOnNotesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
    {
        if (d is GridControl gridControl)
            gridControl.PreviewKeyDown -= NotesGrid_PreviewKeyDown;

        if (args.NewValue is bool isAcceptReturn && isAcceptReturn)
        {
            if (d is GridControl grid)
            {
                grid.PreviewKeyDown += NotesGrid_PreviewKeyDown;
            }
        }
    }

    private static void NotesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                // The Enter handling applies only to a TextBox inside an INoteOrderControl; any
                // other Enter press reaches the grid unchanged.
                var noteOrderParent = textBox.FindParentByInterface<INoteOrderControl>();
                if (noteOrderParent != null)
                {
                    // With text "ab" and the caret at 1, the text becomes "a", a line break and
                    // "b", and the caret lands at 3 because Environment.NewLine is two characters
                    // on Windows. Any selected text is kept, and the break goes in at the caret.
                    var index = textBox.CaretIndex;
                    // Marking the key as handled stops the grid from treating Enter as
                    // a cell edit. The caret moves past the whole Environment.NewLine.
                    var text = textBox.Text.Insert(index, Environment.NewLine);
                    textBox.Text = text;
                    textBox.CaretIndex = index + Environment.NewLine.Length;
                    e.Handled = true;
                }
            }
        }
    }
}
