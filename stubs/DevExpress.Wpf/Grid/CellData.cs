// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid): a cell's editor and the data objects a cell and a row
// template get, written from the callers in this repository (they read the row and column of the cell).
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    /// <summary>What a row's templates are bound to: the row's item.</summary>
    public class RowData : DependencyObject
    {
        public object Row { get; set; }
    }

    /// <summary>What a cell's templates are bound to: the cell's row item and column.</summary>
    public class GridCellData : DependencyObject
    {
        public object Row { get; set; }
        public ColumnBase Column { get; set; }
        public RowData RowData { get; set; }
        public object Value { get; set; }
    }

    public class EditGridCellData : GridCellData
    {
    }

    /// <summary>The element that holds a cell's editor.</summary>
    public abstract class CellEditorBase : ContentControl
    {
        public ColumnBase Column { get; set; }
        public RowData RowData { get; set; }
    }

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem) { OldItem = oldItem; NewItem = newItem; }
        public object OldItem { get; }
        public object NewItem { get; }
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
}
