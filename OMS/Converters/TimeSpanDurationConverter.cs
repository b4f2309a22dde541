/*
 * Formats a TimeSpan, or the time elapsed since a DateTime, as "2h 5m" or "45m"; any other input
 * gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.Converters;

public class TimeSpanDurationConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        TimeSpan duration;

        if (value is TimeSpan ts)
        {
            duration = ts;
        }
        else if (value is DateTime dt)
        {
            duration = DateTime.Now - dt;
        }
        else
        {
            return string.Empty;
        }

        // A DateTime in the future would give a negative span, which this clamp shows as "0m".
        if (duration < TimeSpan.Zero)
            duration = TimeSpan.Zero;

        // TotalHours folds whole days into the hour count, so 1 day 2 h 30 m gives "26h 30m".
        // Seconds are dropped.
        int hours = (int)duration.TotalHours;
        int minutes = duration.Minutes;

        return hours > 0
            ? $"{hours}h {minutes}m"
            : $"{minutes}m";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
