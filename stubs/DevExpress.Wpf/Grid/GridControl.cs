// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid): the grid control and its views, written from the callers
// in this repository. Rows are the items of ItemsSource in their order; a row handle is the row's index. The grid
// draws its view (a TableView unless another is set), which draws the rows (Views.cs).
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Common part of data controls: rows from ItemsSource, selected items; the current item follows the selected one.</summary>
    public abstract class DataControlBase : Control
    {
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(object), typeof(DataControlBase), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            nameof(CurrentItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            nameof(SelectedItems), typeof(IList), typeof(DataControlBase), new PropertyMetadata(null, OnSelectionSettingChanged));

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            nameof(SelectionMode), typeof(MultiSelectMode), typeof(DataControlBase), new PropertyMetadata(MultiSelectMode.None, OnSelectionSettingChanged));

        /// <summary>Raised after SelectedItem changes, with the old and the new item.</summary>
        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public MultiSelectMode SelectionMode
        {
            get => (MultiSelectMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>Number of rows the control shows (the items of ItemsSource).</summary>
        public int VisibleRowCount => Rows().Count;

        /// <summary>The row with the given handle, or null when there is none.</summary>
        public object GetRow(int rowHandle)
        {
            var rows = Rows();
            return rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;
        }

        public int GetRowHandleByListIndex(int listIndex) => listIndex >= 0 && listIndex < Rows().Count ? listIndex : InvalidRowHandle;

        public int GetListIndexByRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < Rows().Count ? rowHandle : -1;

        public int GetRowVisibleIndexByHandle(int rowHandle) => GetListIndexByRowHandle(rowHandle);

        public int GetRowHandleByVisibleIndex(int visibleIndex) => GetRowHandleByListIndex(visibleIndex);

        /// <summary>The handle of the row holding the item, or InvalidRowHandle.</summary>
        public int FindRow(object item)
        {
            var index = Rows().IndexOf(item);
            return index >= 0 ? index : InvalidRowHandle;
        }

        public void SelectItem(int rowHandle)
        {
            var row = GetRow(rowHandle);
            if (row == null) return;
            if (SelectedItems != null && !SelectedItems.Contains(row)) SelectedItems.Add(row);
            SelectedItem ??= row;
        }

        public void UnselectItem(int rowHandle)
        {
            var row = GetRow(rowHandle);
            if (row == null) return;
            SelectedItems?.Remove(row);
            if (Equals(SelectedItem, row)) SelectedItem = null;
        }

        public void UnselectAll()
        {
            SelectedItems?.Clear();
            SelectedItem = null;
        }

        public void BeginSelection()
        {
        }

        public void EndSelection()
        {
        }

        public void RefreshData()
        {
        }

        public virtual void RefreshRow(int rowHandle)
        {
        }

        public IList<object> Rows()
        {
            return ItemsSource is IEnumerable enumerable ? enumerable.Cast<object>().ToList() : new List<object>();
        }

        protected virtual void OnItemsSourceChanged(object oldValue, object newValue)
        {
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataControlBase)d).OnItemsSourceChanged(e.OldValue, e.NewValue);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            control.SetCurrentValue(CurrentItemProperty, e.NewValue);
            (control as GridControl)?.View?.ShowSelection();
            control.SelectedItemChanged?.Invoke(control, new SelectedItemChangedEventArgs(e.OldValue, e.NewValue));
        }

        private static void OnSelectionSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GridControl)?.View?.ShowRows();
        }
    }

    public enum MultiSelectMode
    {
        None,
        Row,
        Cell,
        MultipleRow
    }

    /// <summary>The grid: rows from ItemsSource shown through a view (a TableView unless another is set) with columns.</summary>
    [ContentProperty(nameof(Columns))]
    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            nameof(View), typeof(DataViewBase), typeof(GridControl), new PropertyMetadata(null, OnViewChanged));

        static GridControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridControl), new FrameworkPropertyMetadata(typeof(GridControl)));
        }

        public GridControl()
        {
            Columns = new GridColumnCollection();
            Columns.CollectionChanged += OnColumnsChanged;
            View = new TableView();
        }

        public GridColumnCollection Columns { get; }

        public DataViewBase View
        {
            get => (DataViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public GridColumn CurrentColumn { get; set; }

        /// <summary>
        /// Collapses the detail of a master row. This stand-in shows no detail rows, so every row
        /// is already collapsed; the result tells whether the handle names a row.
        /// </summary>
        public bool CollapseMasterRow(int rowHandle) => GetRow(rowHandle) != null;

        protected override void OnItemsSourceChanged(object oldValue, object newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            View?.ShowRows();
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (GridColumn column in e.NewItems ?? Array.Empty<GridColumn>())
            {
                if (column.VisibleIndex < 0)
                    column.VisibleIndex = Columns.IndexOf(column);
            }
            View?.ShowColumns();
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;
            if (e.OldValue is DataViewBase oldView) oldView.DataControl = null;
            if (e.NewValue is DataViewBase newView)
            {
                newView.DataControl = grid;
                newView.ShowColumns();
                newView.ShowRows();
            }
        }
    }
}
