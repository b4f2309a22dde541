/*
 * A one-way multi-binding converter that shows an element only while every bound value says it
 * should be visible. A single value that is not visible is enough to collapse it.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    /// <summary>
    /// Combines several visibilities: Visible only when every value is Visible (or true); otherwise Collapsed.
    /// </summary>
    public class MultiVisibilityAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array collapses. An empty array returns Visible, because the loop finds no
            // value that fails.
            if (values == null)
                return Visibility.Collapsed;
            foreach (var value in values)
            {
                // Hidden counts as not visible, and so does any value that is neither a Visibility
                // nor a bool, such as null.
                var visible = value switch
                {
                    Visibility visibility => visibility == Visibility.Visible,
                    bool isVisible => isVisible,
                    _ => false
                };
                if (!visible)
                    return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only the source-to-target direction is supported.
            throw new NotSupportedException();
        }
    }
}
