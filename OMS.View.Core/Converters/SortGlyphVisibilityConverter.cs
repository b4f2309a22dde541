/*
 * Decides the visibility of a sort indicator from up to four bound values: the sort order, whether
 * the column has data, mouse-over, and an ascending flag. Any missing or wrongly typed entry
 * counts as None or false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DevExpress.Mvvm.Xpf;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    public class SortGlyphVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var sortOrder = values.Length > 0 && values[0] is SortOrder order ? order : SortOrder.None;
            var isColumnDataPresent = values.Length > 1 && values[1] is bool presented && presented;
            var isMouseOver = values.Length > 2 && values[2] is bool over && over;
            var isAsc = values.Length > 3 && values[3] is bool ascending && ascending;
            // Hovering with the ascending flag set shows the indicator whatever the sort order;
            // otherwise it needs an active sort and column data. Example: {Ascending, false, true,
            // false} collapses.
            if (isMouseOver && isAsc)
            {
                return Visibility.Visible;
            }

            if (sortOrder != SortOrder.None && isColumnDataPresent)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
