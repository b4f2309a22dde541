/*
 * Acts as a multi-binding converter: values[0] is the item and values[1] is the name of one of its
 * properties. It reads that property by reflection and returns it as text. With TrimLineBrake set,
 * only the first line is kept and "..." is appended. An unknown property or a null name gives
 * null, and a null property value gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.Controls.MultipleAutoComplete
{
    [ValueConversion(typeof(object), typeof(string))]
    public class MultiItemPropertyConverter : IMultiValueConverter
    {
        public bool TrimLineBrake { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values is treated as an error, but a null item or an unmatched
            // property name is not.
            if (values == null || values.Length < 2)
            {
                throw new NullReferenceException();
            }
            var item = values[0];
            var path = values[1];
            if(path == null) return null;
            var property = item?.GetType().GetProperty(path.ToString());
            if (property == null) return null;
            var value = property.GetValue(item)?.ToString() ?? string.Empty;
            if (TrimLineBrake && value.Contains(Environment.NewLine))
            {
                value = value.Split(new [] {Environment.NewLine}, StringSplitOptions.None)[0] + "...";
            }
            return value;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
