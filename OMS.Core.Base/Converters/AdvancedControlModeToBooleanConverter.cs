using System;
using System.Globalization;
using System.Windows.Data;
using OMS.Domain.Enums;

namespace OMS.Core.Base.Converters;

/// <summary>
/// Whether the control mode is what the parameter names: "ReadOnly" in View mode, "can-edit" in any other mode,
/// else the mode of that name.
/// </summary>
[ValueConversion(typeof(ControlMode), typeof(bool))]
public class AdvancedControlModeToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is ControlMode mode && Matches(mode, parameter as string);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    internal static bool Matches(ControlMode mode, string parameter) => parameter switch
    {
        "ReadOnly" => mode == ControlMode.View,
        "can-edit" => mode != ControlMode.View,
        _ => mode.ToString() == parameter
    };
}
