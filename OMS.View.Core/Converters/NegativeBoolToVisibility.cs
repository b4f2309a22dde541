/*
 * Shows an element when the bound bool is false and hides it when true, the reverse of the usual
 * bool-to-visibility mapping.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class NegativeBoolToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool boolean = (bool)value;
                // Only the exact lower-case parameter "hidden" selects Hidden, which keeps layout
                // space; otherwise true collapses.
                if (boolean && parameter?.ToString() == "hidden")
                {
                    return Visibility.Hidden;
                }

                if (boolean)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }

            // Non-bool input, null included, stays visible.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Collapsed maps back to true, so Hidden becomes false.
            return ((Visibility)value == Visibility.Collapsed);
        }
    }
}
