using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    /// <summary>
    /// Converts from a collection to a visibility.
    /// If list is empty, it is visible.
    /// If list is not empty, it is collapsed.
    /// </summary>
    public class EmptyListVisibilityConverter : IValueConverter
    {
        private const string InvertParameter = "INVERT";

        /// <summary>
        /// Convert a list to a visibility
        /// </summary>
        /// <param name="value">Value, should be a collection; a null value counts as empty</param>
        /// <param name="targetType">Target type, should be Visibility</param>
        /// <param name="parameter">INVERT to invert the result</param>
        /// <param name="culture">Culture to use</param>
        /// <returns>Visible if the list is empty, Collapsed if it is not</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With any parameter, a value that is neither null nor a collection counts as not
            // empty. Without a parameter, it counts as empty. So a non-INVERT parameter changes
            // the result for such values.
            var result = false;
            if (parameter != null)
            {
                if (value == null)
                {
                    result = true;
                }

                if (value is ICollection list)
                {
                    result = list.Count == 0;
                }
            }
            else
            {
                if (value is ICollection list)
                {
                    result = list.Count == 0;
                }
                else
                {
                    // Anything that is not a collection counts as empty
                    result = true;
                }
            }
            // Handle Inversion
            if (parameter is string strParam && strParam.Equals(InvertParameter, StringComparison.OrdinalIgnoreCase))
            {
                result = !result;
            }
            return result ? Visibility.Visible : Visibility.Collapsed;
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
