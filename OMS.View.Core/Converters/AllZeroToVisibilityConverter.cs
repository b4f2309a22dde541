/*
 * Multi-binding converter that shows an element when at least one bound value is a nonzero
 * decimal, double, long or int, and collapses it otherwise, including for a null or empty value
 * array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class AllZeroToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0) return Visibility.Collapsed;

            return values.Any(IsNonZero)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException($"{nameof(AllZeroToVisibilityConverter)} is display-only.");

        /// <summary>
        /// Any other type, including null, float or string, counts as zero, so such values can
        /// never make the element visible.
        /// </summary>
        private bool IsNonZero(object value) => value switch
        {
            decimal decimalValue => decimalValue != decimal.Zero,
            double doubleValue => doubleValue != 0,
            long longValue => longValue != 0,
            int intValue => intValue != 0,
            _ => false
        };
    }
}
