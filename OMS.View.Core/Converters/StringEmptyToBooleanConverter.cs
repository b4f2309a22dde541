using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    /// <summary>
    /// Конвертер для перевода возможных состояний строки в видимость поля ввода:
    /// NullOrEmpty - true
    /// Иначе - False
    /// Для обратного поведения используется  параметр INVERT
    /// </summary>
    public class StringEmptyToBooleanConverter : IValueConverter
    {
        private const string InvertParam = "INVERT";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values, null and numbers included, count as empty and give true.
            var b = true;
            if (value is string s)
            {
                // Whitespace-only text also counts as empty here, unlike NullBooleanConverter,
                // which checks only null and "".
                b = string.IsNullOrWhiteSpace(s);
            }

            if (parameter is string
                && ((string) parameter).ToUpperInvariant() == InvertParam)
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
