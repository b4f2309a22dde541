/*
 * Shows an element when an int, long or decimal value is greater than zero, or at least zero with
 * ALLOWZERO, and collapses it otherwise; INVERT swaps the two outcomes. Both keywords are found as
 * substrings of the parameter in any case, so "invert,allowzero" sets both.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(int?), typeof(Visibility))]
    public class NumericGreaterThanZeroVisibilityConverter : IValueConverter
    {
        private const string InvertParameter = "INVERT";
        private const string AllowZeroParameter = "ALLOWZERO";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var invert = false;
            var allowZero = false;
            if (parameter is string strParameter)
            {
                invert = strParameter.ToUpperInvariant().Contains(InvertParameter);
                allowZero = strParameter.ToUpperInvariant().Contains(AllowZeroParameter);
            }

            // Null counts as visible before inversion, unlike zero, which is hidden unless
            // ALLOWZERO is set.
            if (value == null)
            {
                return invert ? Visibility.Collapsed : Visibility.Visible;
            }

            // Other numeric types such as double leave result false, so they are hidden, or shown
            // when inverted.
            var result = false;
            if (value is int)
            {
                int number = (int)value;
                // For example, 0 is hidden by default, shown with ALLOWZERO and shown with INVERT
                // alone; -1 is hidden even with ALLOWZERO.
                result = (allowZero && number >= 0) || (!allowZero && number > 0);
            }

            if (value is long)
            {
                long number = (long)value;
                result = (allowZero && number >= 0) || (!allowZero && number > 0);
            }

            if (value is decimal)
            {
                decimal number = (decimal)value;
                result = (allowZero && number >= 0) || (!allowZero && number > 0);
            }

            if (result)
            {
                return invert ? Visibility.Collapsed : Visibility.Visible;
            }

            return invert ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
