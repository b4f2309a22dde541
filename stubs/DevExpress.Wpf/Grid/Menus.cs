// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid) column menus, written from the callers in this repository.
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Bars
{
    /// <summary>An action that changes a bar or menu (e.g. adds an item to a column menu).</summary>
    public interface IBarManagerControllerAction
    {
        void Execute(DependencyObject context);
    }
}

namespace DevExpress.Xpf.Grid
{
    /// <summary>What a grid menu was opened for.</summary>
    public abstract class GridMenuInfo
    {
        protected GridMenuInfo(DataViewBase view)
        {
            View = view;
        }

        public DataViewBase View { get; }
    }

    /// <summary>A menu opened on a column header.</summary>
    public class GridColumnMenuInfo : GridMenuInfo
    {
        public GridColumnMenuInfo(DataViewBase view, GridColumn column) : base(view)
        {
            Column = column;
        }

        public GridColumn Column { get; }
    }

    /// <summary>The grid's pop-up menus; each menu item knows which menu info it was shown with.</summary>
    public static class GridPopupMenuBase
    {
        public static readonly DependencyProperty GridMenuInfoProperty = DependencyProperty.RegisterAttached(
            "GridMenuInfo", typeof(GridMenuInfo), typeof(GridPopupMenuBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static GridMenuInfo GetGridMenuInfo(DependencyObject element) => (GridMenuInfo)element.GetValue(GridMenuInfoProperty);

        public static void SetGridMenuInfo(DependencyObject element, GridMenuInfo value) => element.SetValue(GridMenuInfoProperty, value);
    }

    public partial class TableView
    {
        /// <summary>Actions applied to the column header menu when it opens.</summary>
        public ObservableCollection<IBarManagerControllerAction> ColumnMenuCustomizations { get; } = new();
    }
}
