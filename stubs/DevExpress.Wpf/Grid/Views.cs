// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid): grid views, hit information and grid commands, written
// from the callers in this repository.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Grid
{
    /// <summary>The view of a data control: focused row, editing, hit tests.</summary>
    public abstract class DataViewBase : Control
    {
        public static readonly DependencyProperty FocusedRowHandleProperty = DependencyProperty.Register(
            nameof(FocusedRowHandle), typeof(int), typeof(DataViewBase), new PropertyMetadata(DataControlBase.InvalidRowHandle));

        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(
            nameof(AllowEditing), typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));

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
        }

        public void HideEditor()
        {
            IsEditing = false;
        }

        public void CloseEditor()
        {
            IsEditing = false;
        }

        public void PostEditor()
        {
        }

        public bool CommitEditing()
        {
            IsEditing = false;
            return true;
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
        }

        public void ScrollIntoView(object row)
        {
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
