using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    /// <summary>
    /// Конвертер для перевода возможных состояний строки в видимость поля ввода:
    /// NullOrEmpty - visible
    /// Иначе - Collapsed
    /// Для обратного поведения используется  параметр INVERT
    /// </summary>
    public class StringEmptyToVisibilityConverter : IValueConverter
    {
        private const string InvertParam = "INVERT";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-string value, null included, counts as empty and so makes the element
            // visible.
            var b = true;
            if (value is string s)
            {
                // Whitespace counts as empty: "  " gives Visible, and "a" gives Collapsed.
                b = string.IsNullOrWhiteSpace(s);
            }

            if (parameter is string
                && ((string) parameter).ToUpperInvariant() == InvertParam)
            {
                b = !b;
            }

            // There is no Hidden option. The non-visible state is always Collapsed.
            return b ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
