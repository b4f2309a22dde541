/*
 * Shows an element only when the bound number is zero. It checks int, long, decimal and double
 * separately, because a boxed number matches only its own type. Any other value, including null,
 * other numeric types and zero stored as a string, hides the element, and the parameter chooses
 * between Hidden and Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    [ValueConversion(typeof(long), typeof(Visibility))]
    public class ZeroToVisibilityConverter : IValueConverter
    {
        private const string NotCheckNullParameter = "NOTCHECKNULL";

        #region Implements of IValueConverter

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // NOTCHECKNULL makes a null value count as zero, so it becomes Visible; without that
            // parameter, a null value hides the element.
            if (value == null
                && parameter is string p
                && p.ToUpperInvariant() == NotCheckNullParameter)
            {
                value = 0;
            }

            if (value != null)
            {
                if (value is int intValue && intValue == 0)
                {
                    return Visibility.Visible;
                }

                if (value is long longValue && longValue == 0)
                {
                    return Visibility.Visible;
                }

                if (value is decimal decimalValue && decimalValue == 0)
                {
                    return Visibility.Visible;
                }

                if (value is double doubleValue && doubleValue == 0)
                {
                    return Visibility.Visible;
                }
            }

            // Only the exact lowercase text "hidden" yields Hidden, whereas NOTCHECKNULL is
            // matched ignoring case.
            return parameter?.ToString() == "hidden"
                ? Visibility.Hidden
                : Visibility.Collapsed;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // The back-conversion gives true only for Visible; a value that is not a Visibility
            // throws when unboxed.
            return (Visibility) value == Visibility.Visible;
        }

        #endregion
    }
}
