/*
 * Converts a nesting level to an indent width by multiplying it by 16, or by an integer given as
 * the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.Converters;

[ValueConversion(typeof(int), typeof(int))]
public class NestedLevelConverter : IValueConverter
{
    private const int TabWidth = 16;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-int value makes this cast throw. Level 3 gives 48, or 30 with parameter
        // "10".
        int intValue = (int)value;
        if (parameter != null && int.TryParse(parameter.ToString(), out int tabWidth))
        {
            return intValue * tabWidth;
        }

        return intValue * TabWidth;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
