/*
 * Colors a net percentage by finding the first bound color range that contains it. Negative values
 * are always red, and anything unmatched is transparent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using OMS.Models.Shared.Dictionaries;

namespace OMS.Converters;

public class NetColorBrushConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var converter = new BrushConverter();

        // Values are found by type, so the binding order does not matter. A missing decimal leaves
        // netPercent null.
        decimal? netPercent = (decimal?)values.FirstOrDefault(x => x is decimal);
        var colors = (IList<ColorSelectorDto>)values.FirstOrDefault(x => x is IList<ColorSelectorDto>);

        if (netPercent == null)
        {
            return (SolidColorBrush)converter.ConvertFrom(Colors.Transparent.ToString());
        }

        if (netPercent < 0)
        {
            return (SolidColorBrush)converter.ConvertFrom(Colors.Red.ToString());
        }

        if (colors == null || colors.Count <= 0)
        {
            return (SolidColorBrush)converter.ConvertFrom(Colors.Transparent.ToString());
        }

        // Bounds are inclusive and the first match wins. With ranges 0 to 10 and 10 to 20, the
        // value 10 takes the first range's color and 12.5 takes the second's.
        var matchingColor = colors.FirstOrDefault(x => netPercent >= x.FromValue && netPercent <= x.ToValue);
        
        return (SolidColorBrush)converter.ConvertFrom((matchingColor?.ColorValue ?? Colors.Transparent.ToString()));
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
