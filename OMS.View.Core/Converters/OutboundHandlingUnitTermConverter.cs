/*
 * Picks one wording for a handling unit type from the terms returned by
 * OutboundHandlingUnitTerms.For, choosing it either through a format-string parameter or through
 * an OutboundHandlingUnitTerm value; a value that is not an OutboundHandlingUnitType is looked up
 * as Undefined.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;

namespace OMS.View.Core.Converters;

[ValueConversion(typeof(OutboundHandlingUnitType), typeof(string))]
public class OutboundHandlingUnitTermConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var outboundHandlingUnitType = value is OutboundHandlingUnitType type ? type : OutboundHandlingUnitType.Undefined;
        var terms = OutboundHandlingUnitTerms.For(outboundHandlingUnitType);

        // Handle format strings (e.g., "Another {0}")
        if (parameter is string stringParameter && (stringParameter.Contains("{0}") || stringParameter.Contains("{1}")))
        {
            // The format receives the singular term as {0} and the plural term as {1}; a string
            // parameter without either placeholder is not used as a format and falls through to
            // the switch below.
            return string.Format(culture, stringParameter, terms.Singular, terms.Plural);
        }

        // Handle OutboundHandlingUnitTerm enum parameters
        var termType = parameter is OutboundHandlingUnitTerm term ? term : OutboundHandlingUnitTerm.Singular;

        // A null parameter, a string without placeholders or any other non-enum parameter gives
        // the singular term.
        return termType switch
        {
            OutboundHandlingUnitTerm.Plural => terms.Plural,
            OutboundHandlingUnitTerm.SingularLower => terms.SingularLower,
            OutboundHandlingUnitTerm.Abbreviation => terms.Abbreviation,
            OutboundHandlingUnitTerm.BulkAssignTitle => terms.BulkAssignTitle,
            _ => terms.Singular
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
