using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.Core.Base.Converters;

/// <summary>
/// A note summary's line from its name and count: "Order Note (3)", or the name alone when there is no count.
/// </summary>
public class NoteInfoTemplateBindingConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var name = values[0] as string;
        return values[1] is int count ? $"{name} ({count})" : name;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
