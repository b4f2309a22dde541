/*
 * Shows an element when a bound number is non-zero and hides it otherwise. Values of type int,
 * long, decimal and double are checked in turn; zero, null or any other type falls through to the
 * hidden result, which is Collapsed, or Hidden when the parameter is "hidden".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(long), typeof(Visibility))]
    public class NegativeZeroToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                int boolean = (int)value;
                if (boolean != 0)
                {
                    return Visibility.Visible;
                }
            }

            if (value is long)
            {
                long boolean = (long)value;
                if (boolean != 0)
                {
                    return Visibility.Visible;
                }
            }

            if (value is decimal)
            {
                decimal boolean = (decimal)value;
                if (boolean != 0)
                {
                    return Visibility.Visible;
                }
            }

            if (value is double)
            {
                double boolean = (double)value;
                // NaN is not equal to zero, so a NaN double also shows the element.
                if (boolean != 0)
                {
                    return Visibility.Visible;
                }
            }

            // The comparison is case-sensitive after ToString, so "Hidden" collapses.
            if (parameter != null && parameter.ToString() == "hidden")
            {
                return Visibility.Hidden;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible maps back to true; Hidden and Collapsed both give false.
            return ((Visibility)value == Visibility.Visible);
        }
    }
}
