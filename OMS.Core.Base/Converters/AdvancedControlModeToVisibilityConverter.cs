using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using OMS.Domain.Enums;

namespace OMS.Core.Base.Converters;

/// <summary>
/// Shows the element while the control mode is what the parameter names, as AdvancedControlModeToBooleanConverter
/// reads it ("can-edit": any mode but View).
/// </summary>
[ValueConversion(typeof(ControlMode), typeof(Visibility))]
public class AdvancedControlModeToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is ControlMode mode && AdvancedControlModeToBooleanConverter.Matches(mode, parameter as string)
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
