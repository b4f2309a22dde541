/*
 * Shows an element only when a bound int equals the number in the converter parameter. The
 * parameter is written as "number" or "number,INVERT".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.Converters;

public class IntToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (parameter == null)
        {
            return Visibility.Collapsed;
        }

        string[] args = parameter.ToString().Split(',');
        if (args.Length == 0)
        {
            return Visibility.Collapsed;
        }

        if (value is int intValue)
        {
            if (int.TryParse(args[0], out int castedValue))
            {
                bool result = castedValue == intValue;
                // INVERT is compared case-insensitively but is not trimmed. With parameter
                // "3,invert" and value 3, the match is flipped and the result is Collapsed.
                if (args.Length > 1 && args[1].ToUpperInvariant() == "INVERT")
                {
                    result = !result;
                }
                return result ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        // A non-int value or a number that cannot be parsed gives Collapsed, even when INVERT is
        // set.
        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
