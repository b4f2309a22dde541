/*
 * Computes an "is empty" flag from the value and maps it to a Visibility, reading one optional
 * string parameter case-insensitively. The same parameter is compared against both keywords, so
 * INVERT and HIDDEN cannot be combined, and an inverted empty result never becomes Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    /// <summary>
    /// Конвертер для установки видимости элемента управления, в зависимости от значения.
    /// Значение null/string.Empty вернёт Collapsed/Hidden в зависимости от параметра.
    /// Остальные значения - Visible.
    /// </summary>
    public class NullVisibilityConverter : IValueConverter
    {
        private const string InvertParam = "INVERT";
        private const string HiddenParam = "HIDDEN";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var b = value is string ? string.IsNullOrEmpty((string) value) : (value == null);

            if (parameter is string
                && ((string) parameter).ToUpperInvariant() == InvertParam)
            {
                b = !b;
            }

            // Example: a null value with "hidden" yields Hidden; with "invert" it yields Visible;
            // a non-empty value with "invert" yields Collapsed.
            var hiddenStatus = parameter is string
                && ((string) parameter).ToUpperInvariant() == HiddenParam;

            return b
                ? (hiddenStatus ? Visibility.Hidden : Visibility.Collapsed)
                : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
