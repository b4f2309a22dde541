/*
 * Keeps a DataGrid's columns in step with a list attached through BindableColumns. When that list
 * is assigned, BindableColumnsPropertyChanged removes the earlier columns, unsubscribes the
 * handler it stored on the grid for the previous list, appends the new columns, and subscribes to
 * the new list's change notifications. The remove and append helpers walk items one level deep.
 * AppendDataGridColumnItem applies the grid's HeaderStyle, CellStyle and optional header template
 * to each column before adding it.
 */
using OMS.View.Core.Controls;
using OMS.View.Core.Extensions;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Behaviors
{
    /// <summary>
    /// Fills a DataGrid from a bound list. Items can be DataGridColumn objects or enumerables of
    /// them, and later changes to the list are mirrored when it raises collection notifications.
    /// </summary>
    public class DataGridColumnsBehavior
    {
        /// <summary>
        /// Only a DataGrid target reacts to this property. On any other element the change callback
        /// does nothing.
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty =
            DependencyProperty.RegisterAttached("BindableColumns",
                typeof(IList), typeof(DataGridColumnsBehavior), new UIPropertyMetadata(null, BindableColumnsPropertyChanged));

        /// <summary>
        /// Defaults to true, which removes every non-template column on each assignment, including
        /// columns declared directly on the grid. When false, only the columns from the previous
        /// list are removed.
        /// </summary>
        public static readonly DependencyProperty ClearColumnsProperty =
            DependencyProperty.RegisterAttached("ClearColumns", typeof(bool), typeof(DataGridColumnsBehavior),
            new UIPropertyMetadata(true));

        /// <summary>
        /// This style and CellStyle are read only when a column is appended, so changing them later
        /// does not restyle columns that are already in the grid.
        /// </summary>
        public static readonly DependencyProperty HeaderStyleProperty =
            DependencyProperty.RegisterAttached("HeaderStyle", typeof(Style), typeof(DataGridColumnsBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty CellStyleProperty =
            DependencyProperty.RegisterAttached("CellStyle", typeof(Style), typeof(DataGridColumnsBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Holds the one collection-changed handler per grid, so that it can be unsubscribed when
        /// another list is assigned.
        /// </summary>
        private static readonly DependencyProperty ColumnsHandlerProperty =
            DependencyProperty.RegisterAttached("ColumnsHandler", typeof(EventHandler<NotifyCollectionChangedEventArgs>), typeof(DataGridColumnsBehavior), new PropertyMetadata(null));

        public static void SetCellStyle(DependencyObject element, Style value) =>
            element.SetValue(CellStyleProperty, value);

        public static Style GetCellStyle(DependencyObject element) =>
            (Style)element.GetValue(CellStyleProperty);

        public static void SetHeaderStyle(DependencyObject element, Style value) =>
            element.SetValue(HeaderStyleProperty, value);

        public static Style GetHeaderStyle(DependencyObject element) =>
            (Style)element.GetValue(HeaderStyleProperty);

        public static void SetBindableColumns(DependencyObject element, IList value) =>
              element.SetValue(BindableColumnsProperty, value);

        public static IList GetBindableColumns(DependencyObject element) =>
            (IList)element.GetValue(BindableColumnsProperty);

        public static void SetClearColumns(DependencyObject element, bool value) =>
            element.SetValue(ClearColumnsProperty, value);

        public static bool GetClearColumns(DependencyObject element) =>
            (bool)element.GetValue(ClearColumnsProperty);

        private static void BindableColumnsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {

            if (source is DataGrid dataGrid)
            {
                // A new value that is not an IList becomes null here, so it is treated like
                // clearing the binding.
                var items = e.NewValue as IList;

                // clear the current columns, except template columns.
                if (GetClearColumns(source))
                {
                    // ToList copies the matches first, because removing from Columns while the
                    // Where query is still enumerating it would modify the collection during
                    // enumeration. Template columns stay, even ones that came from the old list.
                    foreach (DataGridColumn column in dataGrid.Columns.Where(x => x is not DataGridTemplateColumn).ToList())
                        dataGrid.Columns.Remove(column);

                }
                else
                {
                    // If the old value was null or not an IList, the remove helper returns without
                    // doing anything.
                    var current_columns = e.OldValue as IList;
                    RemoveDataGridColumnItems(current_columns, dataGrid);
                }

                // The old list's handler is removed before anything new is subscribed. Without
                // this, edits to the old list would keep changing this grid.
                if (e.OldValue is INotifyCollectionChanged oldItems &&
                    dataGrid.GetValue(ColumnsHandlerProperty) is EventHandler<NotifyCollectionChangedEventArgs> oldHandler)
                    CollectionChangedEventManager.RemoveHandler(oldItems, oldHandler);

                // Assigning null leaves whatever the clearing step kept, and no handler is
                // subscribed.
                if (items == null)
                    return;

                AppendDataGridColumnItems(items, dataGrid);

                if (items is INotifyCollectionChanged sndGridItem)
                {
                    // The handler is stored on the grid and removed when another list is assigned.
                    var snapshot = items.Cast<object>().ToList();
                    // The closure captures items, dataGrid and snapshot. Snapshot is reassigned
                    // after each event, so every later event sees the latest contents.
                    EventHandler<NotifyCollectionChangedEventArgs> handler = (sender, args) =>
                    {
                        if (args.Action == NotifyCollectionChangedAction.Reset)
                        {
                            // For Reset, the previous contents are taken from the snapshot.
                            RemoveDataGridColumnItems(snapshot, dataGrid);
                            AppendDataGridColumnItems(items, dataGrid);
                        }
                        else if (args.Action == NotifyCollectionChangedAction.Add)
                        {
                            // New columns go to the end of the grid regardless of
                            // NewStartingIndex. For example, inserting C at index 0 of [A, B]
                            // shows A, B, C until a later Move, Replace or Reset rebuilds the
                            // columns in list order.
                            AppendDataGridColumnItems(args.NewItems, dataGrid);
                        }
                        else if (args.Action == NotifyCollectionChangedAction.Move)
                        {
                            // Move and Replace rebuild the bound columns in list order.
                            RemoveDataGridColumnItems(snapshot, dataGrid);
                            AppendDataGridColumnItems(items, dataGrid);
                        }
                        else if (args.Action == NotifyCollectionChangedAction.Remove)
                        {
                            // Only the removed items are taken out, and the order of the remaining
                            // columns is kept.
                            RemoveDataGridColumnItems(args.OldItems, dataGrid);
                        }
                        else if (args.Action == NotifyCollectionChangedAction.Replace)
                        {
                            RemoveDataGridColumnItems(snapshot, dataGrid);
                            AppendDataGridColumnItems(items, dataGrid);
                        }

                        // Refreshed after every action. For example, after Add of C to [A, B] the
                        // snapshot becomes [A, B, C], so a following Reset removes all three.
                        snapshot = items.Cast<object>().ToList();
                    };
                    // Subscription goes through the WPF weak event manager rather than a direct +=
                    // on CollectionChanged.
                    CollectionChangedEventManager.AddHandler(sndGridItem, handler);
                    // Stored so that the next assignment can find this exact delegate and remove
                    // it.
                    dataGrid.SetValue(ColumnsHandlerProperty, handler);
                }
            }
        }

        /// <summary>
        /// Removing a column the grid does not hold returns false and leaves the grid unchanged.
        /// Null items are skipped.
        /// </summary>
        private static void RemoveDataGridColumnItems(IEnumerable items,
            DataGrid dataGrid)
        {
            if (items == null)
                return;

            foreach (var item in items)
            {
                var dataGridColumn = item as DataGridColumn;

                if (dataGridColumn != null)
                    dataGrid.Columns.Remove(dataGridColumn);
                else
                {
                    // Nested enumerables are searched one level deep, the same depth that
                    // AppendDataGridColumnItems adds.
                    if (item is IEnumerable enumerableItem)
                    {
                        // Objects inside a nested enumerable that are not columns are ignored
                        // here.
                        foreach (var obj in enumerableItem)
                        {
                            if (obj is DataGridColumn column)
                                dataGrid.Columns.Remove(column);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Items that are neither a column nor an enumerable are skipped silently.
        /// </summary>
        private static void AppendDataGridColumnItems(IEnumerable items,
            DataGrid dataGrid)
        {
            if (items == null)
                return;

            foreach (var item in items)
            {
                if (item is DataGridColumn dataGridColumn)
                    AppendDataGridColumnItem(dataGrid, dataGridColumn);
                else
                {
                    if (item is IEnumerable enumerableItem)
                    {
                        // The typed foreach throws if a nested item is not a DataGridColumn.
                        foreach (DataGridColumn column in enumerableItem)
                        {
                            AppendDataGridColumnItem(dataGrid, column);
                        }
                    }
                }
            }
        }

        private static void AppendDataGridColumnItem(DataGrid dataGrid, DataGridColumn dataGridColumn)
        {
            // Both styles are read from the grid's own attached values, not from the column.
            var headerStyle = GetHeaderStyle(dataGrid);
            var cellStyle = GetCellStyle(dataGrid);
            if (cellStyle != null)
                dataGridColumn.CellStyle = cellStyle;
            // The grid-level attached styles override any style the column already has, but only
            // when they are set.
            if (headerStyle != null)
                dataGridColumn.HeaderStyle = headerStyle;
            // A header template is looked up only when HeaderTemplateName is non-empty. Otherwise
            // the column's existing HeaderTemplate is left as it is.
            if (dataGridColumn is IdentityDataGridTemplateColumn identityDataGridTemplateColumn &&
                !string.IsNullOrEmpty(identityDataGridTemplateColumn.HeaderTemplateName))
            {
                // FindResource throws if the named template cannot be found from the grid.
                var dataTemplate = (DataTemplate)dataGrid.FindResource(identityDataGridTemplateColumn.HeaderTemplateName);
                dataGridColumn.HeaderTemplate = dataTemplate;
            }

            // The column is added last, so its styles and template are already set when the grid
            // first shows it.
            dataGrid.Columns.Add(dataGridColumn);
        }
    }
}
