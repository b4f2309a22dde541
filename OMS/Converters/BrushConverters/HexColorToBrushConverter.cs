/*
 * Turns a hex color string into a SolidColorBrush, optionally faded toward a background color by a
 * fraction passed as the converter parameter. Input that is empty, not a string or not parseable
 * gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters.BrushConverters;

[ValueConversion(typeof(string), typeof(SolidColorBrush))]
public class HexColorToBrushConverter : IValueConverter
{
    public Color BlendBackground { get; set; } = Colors.White;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string hex || string.IsNullOrEmpty(hex))
            return null;

        try
        {
            var color = (Color)ColorConverter.ConvertFromString(hex);

            // The parameter is parsed with the invariant culture, so "0.2" works under any UI
            // culture. Each channel moves from BlendBackground toward the color by that fraction:
            // on white, a red channel of 0 with 0.2 gives 255 + (0 - 255) * 0.2 = 204. FromRgb
            // drops any alpha from the source color.
            if (parameter is string textAmount &&
                double.TryParse(textAmount, NumberStyles.Float, CultureInfo.InvariantCulture, out var translucency))
            {
                var red = (byte)(BlendBackground.R + (color.R - BlendBackground.R) * translucency);
                var green = (byte)(BlendBackground.G + (color.G - BlendBackground.G) * translucency);
                var blue = (byte)(BlendBackground.B + (color.B - BlendBackground.B) * translucency);
                color = Color.FromRgb(red, green, blue);
            }

            return new SolidColorBrush(color);
        }
        catch
        {
            return null;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
