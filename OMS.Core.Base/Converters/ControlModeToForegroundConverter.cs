using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using OMS.Domain.Enums;

namespace OMS.Core.Base.Converters;

/// <summary>
/// Text in View mode is greyed, as the system greys text that cannot be changed; in other modes it is the system's text colour.
/// </summary>
[ValueConversion(typeof(ControlMode), typeof(Brush))]
public class ControlModeToForegroundConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is ControlMode.View ? SystemColors.GrayTextBrush : SystemColors.ControlTextBrush;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
