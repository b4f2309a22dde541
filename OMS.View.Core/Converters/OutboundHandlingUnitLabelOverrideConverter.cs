/*
 * A multi-value converter that keeps a caller-supplied label unless the handling unit type is
 * CarFactoryWagon, in which case it substitutes that type's terms.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;

namespace OMS.View.Core.Converters;

public class OutboundHandlingUnitLabelOverrideConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // values[0] is the unit type and values[1] the fallback label; a missing, unset or
        // non-enum entry becomes null or Undefined, so the label passes through.
        var fallbackLabel = values is { Length: > 1 } && !Equals(values[1], DependencyProperty.UnsetValue) ? values[1] : null;
        var outboundHandlingUnitType = values is { Length: > 0 } && values[0] is OutboundHandlingUnitType type ? type : OutboundHandlingUnitType.Undefined;

        if (outboundHandlingUnitType != OutboundHandlingUnitType.CarFactoryWagon)
        {
            return fallbackLabel;
        }

        var terms = OutboundHandlingUnitTerms.For(outboundHandlingUnitType);

        // A non-empty parameter is used as a format with {0} as the singular and {1} as the plural
        // term; otherwise only the plural term is returned.
        return parameter is string stringParameter && !string.IsNullOrEmpty(stringParameter)
            ? string.Format(culture, stringParameter, terms.Singular, terms.Plural)
            : terms.Plural;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
