/*
 * Formats a decimal, double, long or int for display as money, quantity or percent. The mode comes
 * from the case-insensitive converter parameter, with money as the default. Whole numbers drop
 * their fraction digits. Zero and non-numeric values become an empty string, except that
 * QUANTITYWITHZERO shows a zero as "0".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(decimal), typeof(string))]
    public class CompactNumberConverter : IValueConverter
    {
        private const string MoneyMode = "MONEY";
        private const string QuantityMode = "QUANTITY";
        private const string PercentMode = "PERCENT";
        private const string QuantityWithZeroMode = "QUANTITYWITHZERO";
        private const string WholeFormat = "#,0";
        private const string MoneyFractionFormat = "#,0.00";
        private const string QuantityFractionFormat = "#,0.##";
        private const string PercentFractionFormat = "#,0.00";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var mode = parameter?.ToString().ToUpperInvariant();
            var hasNumericValue = TryReadDecimal(value, out var number);

            // Zero is handled before any mode formatting so that only QUANTITYWITHZERO renders a
            // numeric zero; a non-numeric value is blank in every mode.
            if (!hasNumericValue || number == decimal.Zero)
            {
                return hasNumericValue && mode == QuantityWithZeroMode
                    ? number.ToString(WholeFormat, culture)
                    : string.Empty;
            }

            // Example: 12 prints as "12" in quantity mode. 12.5 gives "$12.50" in money mode,
            // "12.5" in quantity mode and "12.50%" in percent mode, with separators taken from the
            // culture.
            var isWholeNumber = number == decimal.Truncate(number);

            switch (mode)
            {
                case QuantityMode:
                case QuantityWithZeroMode:
                    return number.ToString(isWholeNumber ? WholeFormat : QuantityFractionFormat, culture);
                case PercentMode:
                    return number.ToString(isWholeNumber ? WholeFormat : PercentFractionFormat, culture) + "%";
                // Any parameter other than the quantity and percent modes, including null or
                // MONEY, lands here and gets a literal dollar sign prefix.
                default:
                    return "$" + number.ToString(isWholeNumber ? WholeFormat : MoneyFractionFormat, culture);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException($"{nameof(CompactNumberConverter)} is display-only.");

        private bool TryReadDecimal(object value, out decimal number)
        {
            switch (value)
            {
                case decimal decimalValue:
                    number = decimalValue;
                    return true;
                case double doubleValue:
                    // A double outside the decimal range, or NaN, makes this cast throw an
                    // OverflowException.
                    number = (decimal)doubleValue;
                    return true;
                case long longValue:
                    number = (decimal)longValue;
                    return true;
                case int intValue:
                    number = intValue;
                    return true;
                default:
                    number = default;
                    return false;
            }
        }
    }
}
