using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.Core.Base.Converters;

/// <summary>
/// Shows the element when the enum value is the member that the parameter names, e.g. BusinessObjectType.Inventory
/// with the parameter "Inventory".
/// </summary>
[ValueConversion(typeof(Enum), typeof(Visibility))]
public class EnumToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value != null && value.ToString() == parameter?.ToString() ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
