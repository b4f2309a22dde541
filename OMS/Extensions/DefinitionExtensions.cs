/*
 * Keeps a wanted width or height and minimum for grid columns and rows apart from whether they are
 * shown, and collapses them to zero while an attached IsVisible flag is false. Each size callback
 * copies its stored value into the real ColumnDefinition or RowDefinition only while IsVisible is
 * true, and otherwise writes zero. The IsVisible callback copies the stored values back in when it
 * turns true and zeroes the real ones when it turns false. Hiding never touches the stored
 * attached values, so a column or row can be hidden and shown again without losing its size.
 */
using System.Windows;

namespace OMS.Extensions
{
    using System.Windows.Controls;

    public static class DefinitionExtensions
    {
        public static GridLength GetWidth(ContentElement element) => (GridLength)element.GetValue(WidthProperty);

        public static void SetWidth(ContentElement element, GridLength value) => element.SetValue(WidthProperty, value);

        /// <summary>
        /// The change callback runs only when the value actually changes, so setting Width to a
        /// value equal to the current one leaves the column's real Width as it is.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width", typeof(GridLength), typeof(DefinitionExtensions), new PropertyMetadata(default(GridLength), WidthChanged));

        public static double GetMinWidth(ContentElement element) => (double)element.GetValue(MinWidthProperty);
        public static void SetMinWidth(ContentElement element, double value) => element.SetValue(MinWidthProperty, value);

        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.RegisterAttached("MinWidth", typeof(double), typeof(DefinitionExtensions), new PropertyMetadata(0D, MinWidthChanged));

        public static GridLength GetHeight(ContentElement element) => (GridLength)element.GetValue(HeightProperty);

        public static void SetHeight(ContentElement element, GridLength value) => element.SetValue(HeightProperty, value);

        public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height", typeof(GridLength), typeof(DefinitionExtensions), new PropertyMetadata(default(GridLength), HeightChanged));

        public static double GetMinHeight(ContentElement element) => (double)element.GetValue(MinHeightProperty);
        public static void SetMinHeight(ContentElement element, double value) => element.SetValue(MinHeightProperty, value);

        public static readonly DependencyProperty MinHeightProperty = DependencyProperty.RegisterAttached("MinHeight", typeof(double), typeof(DefinitionExtensions), new PropertyMetadata(0D, MinHeightChanged));

        public static bool GetIsVisible(ContentElement element) => (bool)element.GetValue(IsVisibleProperty);

        public static void SetIsVisible(ContentElement element, bool value) => element.SetValue(IsVisibleProperty, value);

        /// <summary>
        /// Defaults to true, so a column given only a Width shows at that width; since the callback
        /// only runs on a change, setting true on a column that was never hidden does nothing.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(DefinitionExtensions), new PropertyMetadata(true, IsVisibleChanged));

        /// <summary>
        /// Any owner that isn't a ColumnDefinition is ignored, since the property can be attached
        /// to any ContentElement. IsVisible is read at change time: while hidden, a new Width is
        /// only stored. Example: hidden column, Width set to 120 px, real Width stays 0; IsVisible
        /// set true, and IsVisibleChanged reads the stored 120 back.
        /// </summary>
        private static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var columnDefinition = d as ColumnDefinition;
            if (columnDefinition != null)
            {
                var isVisible = GetIsVisible(columnDefinition);
                columnDefinition.Width = isVisible ? (GridLength)e.NewValue : new GridLength(0);
            }
        }

        /// <summary>
        /// The minimum is zeroed too while hidden, because a Grid never sizes a column below its
        /// MinWidth, so a nonzero minimum would keep a zero-width column open.
        /// </summary>
        private static void MinWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var columnDefinition = d as ColumnDefinition;
            if (columnDefinition != null)
            {
                var isVisible = GetIsVisible(columnDefinition);
                columnDefinition.MinWidth = isVisible ? (double)e.NewValue : 0;
            }
        }

        /// <summary>
        /// Same rule as WidthChanged, applied to a RowDefinition's Height.
        /// </summary>
        private static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rowDefinition = d as RowDefinition;
            if (rowDefinition != null)
            {
                var isVisible = GetIsVisible(rowDefinition);
                rowDefinition.Height = isVisible ? (GridLength)e.NewValue : new GridLength(0);
            }
        }

        /// <summary>
        /// Same rule as MinWidthChanged: a hidden row gets MinHeight 0 so its minimum can't keep it
        /// open.
        /// </summary>
        private static void MinHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rowDefinition = d as RowDefinition;
            if (rowDefinition != null)
            {
                var isVisible = GetIsVisible(rowDefinition);
                rowDefinition.MinHeight = isVisible ? (double)e.NewValue : 0;
            }
        }

        /// <summary>
        /// The owner is tried as a column first, then as a row. Showing copies the stored attached
        /// values back in, so a size that was never set comes back as the property's default.
        /// </summary>
        private static void IsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colDefinition = d as ColumnDefinition;
            if (colDefinition != null)
            {
                if ((bool)e.NewValue)
                {
                    colDefinition.Width = GetWidth(colDefinition);
                    colDefinition.MinWidth = GetMinWidth(colDefinition);
                }
                else
                {
                    colDefinition.Width = new GridLength(0);
                    colDefinition.MinWidth = 0;
                }
            }
            else
            {
                var rowDefinition = d as RowDefinition;
                if (rowDefinition != null)
                {
                    if ((bool)e.NewValue)
                    {
                        rowDefinition.Height = GetHeight(rowDefinition);
                        rowDefinition.MinHeight = GetMinHeight(rowDefinition);
                    }
                    else
                    {
                        rowDefinition.Height = new GridLength(0);
                        rowDefinition.MinHeight = 0;
                    }
                }
            }
        }
    }
}
