/*
 * Formats a count of minutes held in a long as short text such as "1d 2h 30m", splitting it with
 * the GetDays, GetHours and GetMinutes extensions and formatting the parts through a TimeSpan.
 * Zero or unusable input gives "0 m", or an empty string when the parameter asks to hide zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OMS.Shared.Common.Extensions;

namespace OMS.View.Core.Converters
{
    public class MinutesToStringConverter : IValueConverter
    {
        private const string ShowZeroParam = "HIDE ZERO";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // showZero is true when the parameter is HIDE ZERO in any case, and in that case zero
            // is hidden.
            var showZero = parameter is string str && str.ToUpperInvariant() == ShowZeroParam;

            // A boxed value is never of a Nullable type, so in effect only a long passes this
            // check; anything else is shown as zero.
            if (value == null || (Nullable.GetUnderlyingType(value.GetType()) == null && !(value is long)))
            {
                return showZero? string.Empty : "0 m";
            }

            var minutes = (long?)value;

            var days = minutes.GetDays().GetValueOrDefault();
            var hours = minutes.GetHours().GetValueOrDefault();
            var min = minutes.GetMinutes().GetValueOrDefault();

            if (days == 0 && hours == 0 && min == 0)
            {
                return showZero? string.Empty : "0 m";
            }

            var result = string.Empty;

            if (days > 0)
            {
                // Parts that are zero or negative are left out, so days 1, hours 0, minutes 5
                // build "{0:%d}d {0:%m}m" and print "1d 5m"; a zero minute part leaves a trailing
                // space, as in "2h ".
                result += "{0:%d}d ";
            }

            if (hours > 0)
            {
                result += "{0:%h}h ";
            }

            if (min > 0)
            {
                result += "{0:%m}m";
            }

            var ts = new TimeSpan((int)days, (int)hours, (int)min, 0);
            return string.Format(result, ts);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
