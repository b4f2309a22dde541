// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid): grid columns, written from the callers in this repository.
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Where a column is pinned.</summary>
    public enum FixedStyle
    {
        None,
        Left,
        Right
    }

    public enum GridColumnUnitType
    {
        Auto,
        Pixel,
        Star
    }

    /// <summary>A column width: a pixel value, a star share or automatic.</summary>
    public struct GridColumnWidth : IEquatable<GridColumnWidth>
    {
        public GridColumnWidth(double value) : this(value, GridColumnUnitType.Pixel)
        {
        }

        public GridColumnWidth(double value, GridColumnUnitType unitType)
        {
            Value = value;
            GridUnitType = unitType;
        }

        public double Value { get; }
        public GridColumnUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridColumnUnitType.Pixel;
        public bool IsStar => GridUnitType == GridColumnUnitType.Star;
        public bool IsAuto => GridUnitType == GridColumnUnitType.Auto;

        public static implicit operator GridColumnWidth(double value) => new GridColumnWidth(value);

        public bool Equals(GridColumnWidth other) => Value.Equals(other.Value) && GridUnitType == other.GridUnitType;
        public override bool Equals(object obj) => obj is GridColumnWidth other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public static bool operator ==(GridColumnWidth a, GridColumnWidth b) => a.Equals(b);
        public static bool operator !=(GridColumnWidth a, GridColumnWidth b) => !a.Equals(b);
        public override string ToString() => GridUnitType switch
        {
            GridColumnUnitType.Auto => "Auto",
            GridColumnUnitType.Star => Value == 1 ? "*" : Value + "*",
            _ => Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
        };
    }

    /// <summary>A column of a data control (grid or tree list).</summary>
    public abstract class BaseColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(object), typeof(BaseColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            nameof(Visible), typeof(bool), typeof(BaseColumn), new PropertyMetadata(true));

        public static readonly DependencyProperty VisibleIndexProperty = DependencyProperty.Register(
            nameof(VisibleIndex), typeof(int), typeof(BaseColumn), new PropertyMetadata(-1));

        public static readonly DependencyProperty FixedProperty = DependencyProperty.Register(
            nameof(Fixed), typeof(FixedStyle), typeof(BaseColumn), new PropertyMetadata(FixedStyle.None));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            nameof(Width), typeof(GridColumnWidth), typeof(BaseColumn), new PropertyMetadata(new GridColumnWidth(double.NaN, GridColumnUnitType.Auto)));

        /// <summary>
        /// ActualWidth stays 0 in this stub unless code sets it, unlike DevExpress, where the view
        /// works it out from the layout and callers cannot set it.
        /// </summary>
        public static readonly DependencyProperty ActualWidthProperty = DependencyProperty.Register(
            nameof(ActualWidth), typeof(double), typeof(BaseColumn), new PropertyMetadata(0d));

        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register(
            nameof(HeaderTemplate), typeof(DataTemplate), typeof(BaseColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register(
            nameof(CellTemplate), typeof(DataTemplate), typeof(BaseColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty AllowResizingProperty = DependencyProperty.Register(
            nameof(AllowResizing), typeof(bool?), typeof(BaseColumn), new PropertyMetadata(null));

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public static readonly DependencyProperty AllowFocusProperty = DependencyProperty.Register(
            nameof(AllowFocus), typeof(bool), typeof(BaseColumn), new PropertyMetadata(true));

        /// <summary>Whether the column's cells can take focus; true by default.</summary>
        public bool AllowFocus
        {
            get => (bool)GetValue(AllowFocusProperty);
            set => SetValue(AllowFocusProperty, value);
        }

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        public int VisibleIndex
        {
            get => (int)GetValue(VisibleIndexProperty);
            set => SetValue(VisibleIndexProperty, value);
        }

        public FixedStyle Fixed
        {
            get => (FixedStyle)GetValue(FixedProperty);
            set => SetValue(FixedProperty, value);
        }

        public GridColumnWidth Width
        {
            get => (GridColumnWidth)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public double ActualWidth
        {
            get => (double)GetValue(ActualWidthProperty);
            set => SetValue(ActualWidthProperty, value);
        }

        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        public DataTemplate CellTemplate
        {
            get => (DataTemplate)GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }

        public bool? AllowResizing
        {
            get => (bool?)GetValue(AllowResizingProperty);
            set => SetValue(AllowResizingProperty, value);
        }
    }

    /// <summary>A column bound to one field of the rows.</summary>
    public abstract class ColumnBase : BaseColumn
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            nameof(FieldName), typeof(string), typeof(ColumnBase), new PropertyMetadata(null));

        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
            nameof(ReadOnly), typeof(bool), typeof(ColumnBase), new PropertyMetadata(false));

        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(
            nameof(AllowEditing), typeof(DevExpress.Utils.DefaultBoolean), typeof(ColumnBase), new PropertyMetadata(DevExpress.Utils.DefaultBoolean.Default));

        /// <summary>
        /// SortOrder and SortIndex are only stored in this stub, unlike DevExpress, where setting
        /// them sorts the grid's rows.
        /// </summary>
        public static readonly DependencyProperty SortOrderProperty = DependencyProperty.Register(
            nameof(SortOrder), typeof(ColumnSortOrder), typeof(ColumnBase), new PropertyMetadata(ColumnSortOrder.None));

        public static readonly DependencyProperty SortIndexProperty = DependencyProperty.Register(
            nameof(SortIndex), typeof(int), typeof(ColumnBase), new PropertyMetadata(-1));

        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register(
            nameof(Binding), typeof(System.Windows.Data.BindingBase), typeof(ColumnBase), new PropertyMetadata(null));

        public string FieldName
        {
            get => (string)GetValue(FieldNameProperty);
            set => SetValue(FieldNameProperty, value);
        }

        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        /// <summary>Default leaves editing of the column to the view.</summary>
        public DevExpress.Utils.DefaultBoolean AllowEditing
        {
            get => (DevExpress.Utils.DefaultBoolean)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public ColumnSortOrder SortOrder
        {
            get => (ColumnSortOrder)GetValue(SortOrderProperty);
            set => SetValue(SortOrderProperty, value);
        }

        public int SortIndex
        {
            get => (int)GetValue(SortIndexProperty);
            set => SetValue(SortIndexProperty, value);
        }

        public System.Windows.Data.BindingBase Binding
        {
            get => (System.Windows.Data.BindingBase)GetValue(BindingProperty);
            set => SetValue(BindingProperty, value);
        }
    }

    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }

    public class GridColumn : ColumnBase
    {
    }

    /// <summary>The columns of a grid; AddRange adds several at once.</summary>
    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public void AddRange(IEnumerable<GridColumn> columns)
        {
            foreach (var column in columns.ToList())
                Add(column);
        }
    }
}
