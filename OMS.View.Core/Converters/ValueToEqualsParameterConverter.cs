using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters;

/// <summary>
/// Конвертирует текущее значение полной переданной на конвертер строки, для проверки.
/// </summary>
public class ValueToEqualsParameterConverter : IValueConverter
{
    #region Implements of IValueConverter

    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // For int or enum values with an int or enum parameter, both are unboxed as int. A non-int
        // enum throws InvalidCastException; other parameters fall through to the comparisons below.
        var emumCheck = (value is int || value is Enum) && (parameter is int || parameter is Enum) && (int)value == (int)parameter;
        return
            (emumCheck) ? true : value switch {
                string val when parameter is string prm => val.Equals(prm, StringComparison.OrdinalIgnoreCase),
                int or Enum when parameter is string prm => value.ToString().Equals(prm, StringComparison.OrdinalIgnoreCase),
                _ => Equals(value, parameter)
            };
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Only true writes the parameter back. False leaves the source unchanged, so clearing one
        // option never overwrites the value.
        return value.Equals(true) ? parameter : Binding.DoNothing;
    }

    #endregion
}
