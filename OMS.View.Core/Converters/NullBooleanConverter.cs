/*
 * Maps a bound value to true when it holds something, treating null and empty strings as absent;
 * an INVERT parameter, matched ignoring case, flips the result.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    public class NullBooleanConverter : IValueConverter
    {
        private const string InvertParameter = "INVERT";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Whitespace counts as content: " " gives true, while "" gives false.
            var b = value is string s ? !string.IsNullOrEmpty(s) : value != null;

            if (parameter is string p && p.ToUpperInvariant() == InvertParameter)
            {
                b = !b;
            }
            return b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
