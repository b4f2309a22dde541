using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    /// <summary>
    /// Provides a TRUE if an enumerable has nothing in it
    /// </summary>
    public class EmptyListBoolConverter : IValueConverter
    {
        private const string InvertParameter = "INVERT";

        /// <summary>
        /// Convert from an IEnumerable to a boolean, checking if it is empty
        /// </summary>
        /// <param name="value">Value to test for empty</param>
        /// <param name="targetType">Should be boolean</param>
        /// <param name="parameter">INVERT to invert the result</param>
        /// <param name="culture">Culture to use</param>
        /// <returns>True if no items found</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumerable = value as IEnumerable;

            var invert = parameter?.ToString();
            var result = enumerable == null || !enumerable.GetEnumerator().MoveNext();

            // INVERT is matched case-insensitively through ToUpper, which uses the current
            // culture.
            return invert?.ToUpper() == InvertParameter
                ? !result
                : (object)result;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value">n/a</param>
        /// <param name="targetType">n/a</param>
        /// <param name="parameter">n/a</param>
        /// <param name="culture">n/a</param>
        /// <returns>n/a</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
