/*
 * Joins a currency symbol from the first binding value with an amount rounded to two decimal
 * places from the second. Null or unset values are treated as an empty symbol or zero. ConvertBack
 * splits such text back into a symbol and an amount.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class CustomMultiValueConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var dollarSymbol =
                values[0] != null && values[0] != DependencyProperty.UnsetValue
                    ? values[0].ToString()
                    : string.Empty;
            var value = values[1] != null && values[1] != DependencyProperty.UnsetValue ? System.Convert.ToDecimal(values[1]) : 0;
            // Example: "$" and 3.14159 give "$3.14".
            var convertedString = dollarSymbol + Math.Round(value, 2);
            return convertedString;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Convert joins symbol and amount with no separator, so the amount is the longest numeric tail.
            var text = value as string ?? string.Empty;
            // Tries each start position from the left and stops at the first one where the rest of
            // the text parses as a number in the current culture, so "$3.14" yields "$" and 3.14.
            // If nothing parses, the whole text becomes the symbol and the amount is left
            // untouched.
            for (var i = 0; i < text.Length; i++)
            {
                decimal amount;
                if (decimal.TryParse(text.Substring(i), NumberStyles.Number, CultureInfo.CurrentCulture, out amount))
                {
                    return new object[] { text.Substring(0, i), amount };
                }
            }
            return new object[] { text, Binding.DoNothing };
        }
    }
}
