// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid): grid views, hit information and grid commands, written
// from the callers in this repository. A view draws its grid's rows as a WPF DataGrid (Themes/Generic.xaml) in
// ItemsSource order, not sortable: the grid's columns in VisibleIndex order (FieldName or Binding, Header, ReadOnly,
// CellTemplate given the cell's EditGridCellData), or columns generated from the rows where the grid declares none;
// a header is a GridColumnHeaderBase whose DataContext is its column. The selected row is the grid's SelectedItem
// (its CurrentItem follows) and the focused row, both ways; the grid's SelectedItems list follows the rows the user selects, several at
// once where the grid has a SelectionMode or a SelectedItems list. A cell of a property without a public setter
// takes no input.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;

namespace DevExpress.Xpf.Grid
{
    /// <summary>The view of a data control: draws its rows; focused row, editing, hit tests.</summary>
    public abstract class DataViewBase : Control
    {
        /// <summary>Name of the DataGrid of the view's template that draws the rows.</summary>
        public const string RowsPartName = "PART_DataGrid";

        public static readonly DependencyProperty FocusedRowHandleProperty = DependencyProperty.Register(
            nameof(FocusedRowHandle), typeof(int), typeof(DataViewBase), new PropertyMetadata(DataControlBase.InvalidRowHandle, OnFocusedRowHandleChanged));

        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(
            nameof(AllowEditing), typeof(bool), typeof(DataViewBase), new PropertyMetadata(true, (d, e) => ((DataViewBase)d).ShowRows()));

        private DataGrid _rows;
        private bool _showing;

        static DataViewBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataViewBase), new FrameworkPropertyMetadata(typeof(DataViewBase)));
        }

        public static readonly DependencyProperty NavigationStyleProperty = DependencyProperty.Register(
            nameof(NavigationStyle), typeof(GridViewNavigationStyle), typeof(DataViewBase), new PropertyMetadata(GridViewNavigationStyle.Cell));

        public static readonly DependencyProperty ShowColumnHeadersProperty = DependencyProperty.Register(
            nameof(ShowColumnHeaders), typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));

        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register(
            nameof(AllowSorting), typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));

        public DataControlBase DataControl { get; internal set; }

        public GridControl Grid => DataControl as GridControl;

        /// <summary>The visible columns of the grid in their visible order.</summary>
        public IList<ColumnBase> VisibleColumns =>
            Grid?.Columns.Where(x => x.Visible).OrderBy(x => x.VisibleIndex).Cast<ColumnBase>().ToList() ?? new List<ColumnBase>();

        /// <summary>The editor of the cell being edited; null while no cell is in edit mode.</summary>
        public DevExpress.Xpf.Editors.BaseEdit ActiveEditor { get; protected internal set; }

        public int FocusedRowHandle
        {
            get => (int)GetValue(FocusedRowHandleProperty);
            set => SetValue(FocusedRowHandleProperty, value);
        }

        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public GridViewNavigationStyle NavigationStyle
        {
            get => (GridViewNavigationStyle)GetValue(NavigationStyleProperty);
            set => SetValue(NavigationStyleProperty, value);
        }

        public bool ShowColumnHeaders
        {
            get => (bool)GetValue(ShowColumnHeadersProperty);
            set => SetValue(ShowColumnHeadersProperty, value);
        }

        public bool AllowSorting
        {
            get => (bool)GetValue(AllowSortingProperty);
            set => SetValue(AllowSortingProperty, value);
        }

        public bool IsEditing { get; private set; }

        public GridColumn FocusedColumn { get; set; }

        public void ShowEditor()
        {
            IsEditing = AllowEditing;
            if (IsEditing) _rows?.BeginEdit();
        }

        public void HideEditor()
        {
            IsEditing = false;
            _rows?.CancelEdit();
        }

        public void CloseEditor()
        {
            IsEditing = false;
            _rows?.CommitEdit(DataGridEditingUnit.Row, true);
        }

        public void PostEditor()
        {
        }

        public bool CommitEditing()
        {
            IsEditing = false;
            return _rows?.CommitEdit(DataGridEditingUnit.Row, true) ?? true;
        }

        public void MoveNextRow()
        {
            var count = DataControl?.VisibleRowCount ?? 0;
            if (FocusedRowHandle < count - 1) FocusedRowHandle = FocusedRowHandle < 0 ? 0 : FocusedRowHandle + 1;
        }

        public void MovePrevRow()
        {
            if (FocusedRowHandle > 0) FocusedRowHandle--;
        }

        public void MoveFirstRow()
        {
            if ((DataControl?.VisibleRowCount ?? 0) > 0) FocusedRowHandle = 0;
        }

        public void MoveLastRow()
        {
            var count = DataControl?.VisibleRowCount ?? 0;
            if (count > 0) FocusedRowHandle = count - 1;
        }

        public void ScrollIntoView(int rowHandle)
        {
            ScrollIntoView(DataControl?.GetRow(rowHandle));
        }

        public void ScrollIntoView(object row)
        {
            if (row != null) _rows?.ScrollIntoView(row);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_rows != null)
            {
                _rows.SelectionChanged -= OnRowsSelectionChanged;
                _rows.BeginningEdit -= OnRowsBeginningEdit;
            }
            _rows = GetTemplateChild(RowsPartName) as DataGrid;
            if (_rows == null) return;
            _rows.SelectionChanged += OnRowsSelectionChanged;
            _rows.BeginningEdit += OnRowsBeginningEdit;
            ShowColumns();
            ShowRows();
        }

        /// <summary>Shows the grid's columns, or columns generated from the rows where the grid declares none.</summary>
        internal void ShowColumns()
        {
            if (_rows == null || Grid == null) return;
            var columns = Grid.Columns.OrderBy(x => x.VisibleIndex).ToList();
            if (columns.Count == 0)
            {
                _rows.AutoGenerateColumns = true;
                return;
            }
            _rows.AutoGenerateColumns = false;
            _rows.Columns.Clear();
            foreach (var column in columns)
                _rows.Columns.Add(CreateColumn(column));
        }

        /// <summary>Shows the rows of ItemsSource and the grid's selection among them.</summary>
        internal void ShowRows()
        {
            if (_rows == null || DataControl == null) return;
            _showing = true;
            _rows.IsReadOnly = !AllowEditing;
            _rows.SelectionMode = DataControl.SelectionMode != MultiSelectMode.None || DataControl.SelectedItems != null
                ? DataGridSelectionMode.Extended
                : DataGridSelectionMode.Single;
            _rows.ItemsSource = DataControl.ItemsSource as IEnumerable;
            SelectRows();
            _showing = false;
        }

        /// <summary>Selects the grid's SelectedItem and the rows of its SelectedItems list.</summary>
        internal void ShowSelection()
        {
            if (_rows == null || DataControl == null || _showing) return;
            _showing = true;
            SelectRows();
            _showing = false;
        }

        private void SelectRows()
        {
            if (_rows.SelectionMode == DataGridSelectionMode.Single)
            {
                _rows.SelectedItem = DataControl.SelectedItem;
            }
            else
            {
                _rows.UnselectAll();
                var selected = DataControl.SelectedItems;
                foreach (var row in DataControl.Rows().Where(x => Equals(x, DataControl.SelectedItem) || selected?.Contains(x) == true))
                    _rows.SelectedItems.Add(row);
            }
            SetCurrentValue(FocusedRowHandleProperty, DataControl.FindRow(DataControl.SelectedItem));
        }

        /// <summary>The user's selection becomes the grid's SelectedItem, its SelectedItems and the focused row.</summary>
        private void OnRowsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_showing || !ReferenceEquals(e.OriginalSource, _rows) || DataControl == null) return;
            _showing = true;
            if (DataControl.SelectedItems is { IsReadOnly: false } list)
            {
                foreach (var row in e.RemovedItems.Cast<object>().Where(x => _rows.Items.Contains(x)))
                    list.Remove(row);
                foreach (var row in e.AddedItems.Cast<object>().Where(x => !list.Contains(x)))
                    list.Add(row);
            }
            // A row that left ItemsSource leaves the grid's SelectedItem to the code that removed it.
            if (_rows.SelectedItem != null || DataControl.FindRow(DataControl.SelectedItem) >= 0)
                DataControl.SetCurrentValue(DataControlBase.SelectedItemProperty, _rows.SelectedItem);
            SetCurrentValue(FocusedRowHandleProperty, DataControl.FindRow(_rows.SelectedItem));
            _showing = false;
        }

        /// <summary>
        /// A cell whose property has no public setter takes no input, nor does a row of an ItemsSource that is not a
        /// list or an editable view (the DataGrid cannot edit it).
        /// </summary>
        private void OnRowsBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (DataControl?.ItemsSource is not (IList or System.ComponentModel.IEditableCollectionView)
                || e.Column is DataGridBoundColumn { Binding: Binding { Path.Path: var path } } && !PropertyPaths.CanWrite(e.Row.Item, path))
                e.Cancel = true;
        }

        private static void OnFocusedRowHandleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DataViewBase)d;
            if (!view._showing && view.DataControl?.GetRow((int)e.NewValue) is { } row)
                view.DataControl.SetCurrentValue(DataControlBase.SelectedItemProperty, row);
        }

        private static DataGridColumn CreateColumn(GridColumn column)
        {
            var header = new GridColumnHeaderBase { DataContext = column, ContentTemplate = column.HeaderTemplate };
            header.SetBinding(ContentControl.ContentProperty, new Binding(nameof(BaseColumn.Header)) { Source = column, TargetNullValue = column.FieldName });
            DataGridColumn result = column.CellTemplate != null
                ? new DataGridTemplateColumn { CellTemplate = CellTemplate(column) }
                : new DataGridTextColumn { Binding = column.Binding ?? (string.IsNullOrEmpty(column.FieldName) ? null : new Binding(column.FieldName)) };
            result.Header = header;
            result.IsReadOnly = column.ReadOnly || column.AllowEditing == DevExpress.Utils.DefaultBoolean.False;
            BindingOperations.SetBinding(result, DataGridColumn.VisibilityProperty,
                new Binding(nameof(BaseColumn.Visible)) { Source = column, Converter = new BooleanToVisibilityConverter() });
            return result;
        }

        /// <summary>The column's CellTemplate over the cell's EditGridCellData (its row, column and value).</summary>
        private static DataTemplate CellTemplate(GridColumn column)
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentTemplateProperty, column.CellTemplate);
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding { Converter = new CellDataConverter(column) });
            return new DataTemplate { VisualTree = presenter };
        }

        private sealed class CellDataConverter : IValueConverter
        {
            private readonly GridColumn _column;

            public CellDataConverter(GridColumn column)
            {
                _column = column;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new EditGridCellData
            {
                Row = value,
                Column = _column,
                RowData = new RowData { Row = value },
                Value = PropertyPaths.Read(value, _column.FieldName)
            };

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
        }
    }

    public enum GridViewNavigationStyle
    {
        None,
        Row,
        Cell
    }

    public abstract class GridViewBase : DataViewBase
    {
        public bool IsHorizontalScrollBarVisible { get; protected set; }
    }

    public enum TableViewHitTest
    {
        None,
        Row,
        RowCell,
        ColumnHeader,
        ColumnHeaderPanel,
        GroupRow,
        DataArea,
        HeaderGlyph
    }

    /// <summary>What lies under a point of a table view.</summary>
    public class TableViewHitInfo
    {
        public TableViewHitInfo(TableViewHitTest hitTest, int rowHandle, GridColumn column)
        {
            HitTest = hitTest;
            RowHandle = rowHandle;
            Column = column;
        }

        public TableViewHitTest HitTest { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public bool InRow => HitTest is TableViewHitTest.Row or TableViewHitTest.RowCell;
        public bool InColumnHeader => HitTest is TableViewHitTest.ColumnHeader or TableViewHitTest.HeaderGlyph;
        public bool InRowCell => HitTest == TableViewHitTest.RowCell;
    }

    /// <summary>A table of rows and columns.</summary>
    public partial class TableView : GridViewBase
    {
        public static readonly DependencyProperty AutoWidthProperty = DependencyProperty.Register(
            nameof(AutoWidth), typeof(bool), typeof(TableView), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register(
            nameof(ShowGroupPanel), typeof(bool), typeof(TableView), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowIndicatorProperty = DependencyProperty.Register(
            nameof(ShowIndicator), typeof(bool), typeof(TableView), new PropertyMetadata(true));

        public bool AutoWidth
        {
            get => (bool)GetValue(AutoWidthProperty);
            set => SetValue(AutoWidthProperty, value);
        }

        public bool ShowGroupPanel
        {
            get => (bool)GetValue(ShowGroupPanelProperty);
            set => SetValue(ShowGroupPanelProperty, value);
        }

        public bool ShowIndicator
        {
            get => (bool)GetValue(ShowIndicatorProperty);
            set => SetValue(ShowIndicatorProperty, value);
        }

        /// <summary>
        /// Finds the header or row under the point from the visual tree: a GridColumnHeaderBase gives the header of
        /// its column (HeaderGlyph when the point lies on the header's element named PART_SortGlyph), an element
        /// whose DataContext is a row of the grid gives that row.
        /// </summary>
        public TableViewHitInfo CalcHitInfo(Point point)
        {
            if (!(VisualTreeHelper.HitTest(this, point)?.VisualHit is DependencyObject hit))
                return new TableViewHitInfo(TableViewHitTest.None, DataControlBase.InvalidRowHandle, null);
            return CalcHitInfo(hit);
        }

        public TableViewHitInfo CalcHitInfo(DependencyObject element)
        {
            var onGlyph = false;
            for (var current = element; current != null; current = VisualTreeHelper.GetParent(current) ?? LogicalTreeHelper.GetParent(current))
            {
                if (current is FrameworkElement { Name: GridColumnHeaderBase.SortGlyphPartName })
                    onGlyph = true;
                if (current is GridColumnHeaderBase header)
                    return new TableViewHitInfo(onGlyph ? TableViewHitTest.HeaderGlyph : TableViewHitTest.ColumnHeader,
                        DataControlBase.InvalidRowHandle, header.DataContext as GridColumn);
                if (current is FrameworkElement fe && fe.DataContext != null && DataControl != null && fe != this)
                {
                    var handle = DataControl.FindRow(fe.DataContext);
                    if (handle >= 0)
                        return new TableViewHitInfo(TableViewHitTest.Row, handle, null);
                }
                if (current == this) break;
            }
            return new TableViewHitInfo(TableViewHitTest.None, DataControlBase.InvalidRowHandle, null);
        }
    }

    /// <summary>The header cell of a column.</summary>
    public class GridColumnHeaderBase : ContentControl
    {
        /// <summary>Name of the element of a header's template that shows the sort glyph.</summary>
        public const string SortGlyphPartName = "PART_SortGlyph";
    }

    /// <summary>Navigation commands; the grid (or its view) is the target.</summary>
    public static class GridCommands
    {
        public static RoutedCommand MoveNextRow { get; } = Create(nameof(MoveNextRow), v => v.MoveNextRow());
        public static RoutedCommand MovePrevRow { get; } = Create(nameof(MovePrevRow), v => v.MovePrevRow());
        public static RoutedCommand MoveFirstRow { get; } = Create(nameof(MoveFirstRow), v => v.MoveFirstRow());
        public static RoutedCommand MoveLastRow { get; } = Create(nameof(MoveLastRow), v => v.MoveLastRow());
        public static RoutedCommand MoveFirstCell { get; } = Create(nameof(MoveFirstCell), v => v.MoveFirstRow());

        private static RoutedCommand Create(string name, Action<DataViewBase> move)
        {
            var command = new RoutedCommand(name, typeof(GridCommands));
            var binding = new CommandBinding(command,
                (s, e) => { if (ViewOf(s) is { } view) move(view); },
                (s, e) => e.CanExecute = ViewOf(s) != null);
            CommandManager.RegisterClassCommandBinding(typeof(GridControl), binding);
            CommandManager.RegisterClassCommandBinding(typeof(DataViewBase), binding);
            return command;
        }

        private static DataViewBase ViewOf(object target) => target switch
        {
            GridControl grid => grid.View,
            DataViewBase view => view,
            _ => null
        };
    }
}
