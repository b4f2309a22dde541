/*
 * Shows a date relative to the local current day as Today, Yesterday or Tomorrow, and otherwise as
 * unpadded month/day/year; the time of day is ignored and null gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws InvalidCastException for a value that is neither a DateTime nor
            // null.
            var date = (DateTime?)value;
            if (!date.HasValue) return null;
            if (date.Value.Date == DateTime.Now.Date) return "Today";
            if (date.Value.Date == DateTime.Now.Date.AddDays(-1)) return "Yesterday";
            if (date.Value.Date == DateTime.Now.Date.AddDays(1)) return "Tomorrow";

            return date.Value.Date.ToString("M/d/yyyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
