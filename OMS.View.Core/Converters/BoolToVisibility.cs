using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibility : IValueConverter
    {
        private const string InvertParam = "INVERT";
        private const string HiddenParam = "HIDDEN";

        /// <summary>
        /// Convert from boolean to visibility
        /// </summary>
        /// <param name="value">Boolean value to convert to visibility</param>
        /// <param name="targetType">Type of result being sought. should be visibility</param>
        /// <param name="parameter">INVERT to invert the value, HIDDEN to use Hidden instead of Collapsed</param>
        /// <param name="culture">Unused</param>
        /// <returns>Visibility enum</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null counts as false. A non-bool value throws on the cast.
            var isVisible = value != null && (bool)value;

            // Allow Invert
            if (parameter is string paramString && paramString.ToUpperInvariant() == InvertParam)
            {
                isVisible = !isVisible;
            }

            if (isVisible)
            {
                return Visibility.Visible;
            }

            if (parameter is string paramString2 && paramString2.ToUpperInvariant() == HiddenParam)
            {
                return Visibility.Hidden;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Convert back from a visibility to a boolean
        /// </summary>
        /// <param name="value">Visibility value to convert back from</param>
        /// <param name="targetType">Boolean type to convert back from</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">Unused</param>
        /// <returns>True if visibility is 'Visible'</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map back to false, and INVERT is ignored here.
            var visibilty = (Visibility)value;
            return visibilty == Visibility.Visible;
        }
    }
}
