/*
 * Computes the margin of an item in an ItemsControl laid out in rows of four, from a multi-binding
 * of the control, the item, a string flag and an optional explicit Thickness. An explicit
 * Thickness as the fourth value wins. Otherwise the first item of each row gets no left margin
 * when the flag is the string "False", and every other item gets the parameter as its left, right
 * and bottom margins.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class ColumnIndexToMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || values == null)
            {
                return new Thickness(0, 0, 0, 0);
            }

            var maybeThickness = values.Length == 4 ? values[3] : null;

            if (maybeThickness is Thickness thickness)
                return thickness;

            var itemsControl = values[0] as ItemsControl;
            var item = values[1];
            var parentItemContainer = itemsControl.ItemContainerGenerator.ContainerFromItem(item);
            var columnIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(parentItemContainer);
            var leftMarginValue = System.Convert.ToInt32(parameter);
            // Example: with parameter 8 and flag "False", item index 4 gives (0,0,8,8), while
            // index 5 gives (8,0,8,8).
            if ((columnIndex) % 4 == 0)
            {
                if ((string)values[2] == "False")
                {
                    return new Thickness(0, 0, leftMarginValue, leftMarginValue);
                }
            }

            return new Thickness(leftMarginValue, 0, leftMarginValue, leftMarginValue);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
