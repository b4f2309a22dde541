using System;
using System.Globalization;
using OMS.View.Core.Converters;

namespace OMS.Converters;

/// <summary>
/// Hands the bound values on as one object[] command parameter, e.g. an onboarding item and the
/// panel's value type for ShowOnboardingItemsPanelCommand.
/// </summary>
public class ObjectArrayMultiConverter : WithoutConvertBackMultiConverter
{
    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values.Clone();
    }
}
