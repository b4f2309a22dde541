/*
 * Static helpers that derive values from a DateTime: relabelling its kind, counting days or
 * calendar months between two values, turning an age into short relative text, finding the start
 * of a week, merging a date with a time of day, and formatting a file-name stamp. The methods
 * share no state. GetTotalDays and GetPrettyDate measure against the local DateTime.Now, so their
 * results depend on when they run.
 */
using System;

namespace OMS.Shared.Common.Extensions
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Only the Kind is changed to Unspecified; the ticks stay the same, so no time-zone shift
        /// is applied.
        /// </summary>
        public static DateTime ToSpecifyKind(this DateTime date)
        {
            return DateTime.SpecifyKind(date, DateTimeKind.Unspecified);
        }


        /// <summary>
        /// Whole days from the date to local now, truncated toward zero: 36 hours ago gives 1, and
        /// a future date gives zero or a negative number.
        /// </summary>
        public static int GetTotalDays(this DateTime date)
        {
            TimeSpan totalDaysFromDate = DateTime.Now.Subtract(date);
            return (int) totalDaysFromDate.TotalDays;
        }


        /// <summary>
        /// Only year and month count and the day is ignored, so the last day of one month to the
        /// first day of the next gives 1.
        /// </summary>
        public static int GetMonthDiff(DateTime from, DateTime to)
        {
            return to.Month + to.Year * 12 - (from.Month + from.Year * 12);
        }

        /// <summary>
        /// https://stackoverflow.com/questions/11/how-do-i-calculate-relative-time
        /// </summary>
        public static string GetPrettyDate(this DateTime date)
        {
            var ts = DateTime.Now.Subtract(date);
            var day = (int)ts.TotalDays;
            var sec = (int)ts.TotalSeconds;

            // Within one day the age is told in seconds, minutes or hours, e.g. 5400 seconds gives
            // Floor(90) = "90 minutes ago".
            if (day == 0)
            {
                if (sec < 60) return "just now";
                if (sec < 120) return "1 minute ago";
                if (sec < 3600) return $"{Math.Floor(sec / 60.0)} minutes ago";
                if (sec < 7200) return "1 hour ago";
                if (sec < 86400) return $"{Math.Floor(sec / 3600.0)} hours ago";
            }

            if (day < 0) return null;
            if (day == 1) return "yesterday";
            if (day < 7) return $"{day} days ago";
            // Weeks round up: day 8 gives Ceiling(8 / 7.0) = 2, "2 weeks ago". Ages of 31 days or
            // more fall through to null.
            if (day < 31) return $"{Math.Ceiling(day / 7.0)} weeks ago";

            return null; // NULL - not set
        }

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // Adding 7 keeps the difference non-negative: Sunday (0) with a Monday (1) start gives
            // (0 - 1 + 7) % 7 = 6 days back.
            int difference = (dt.DayOfWeek - startOfWeek + 7) % 7;
            return dt.AddDays(-1 * difference).Date;
        }

        public static DateTime? CombineDateAndTime(this DateTime? date, DateTime? time)
        {
            if (!date.HasValue)
                return null;

            // A date that already carries a time of day is returned unchanged and the time
            // argument is ignored.
            if (date.Value != date.Value.Date)
                return date;

            DateTime? result = date;

            if (time != null)
                result = date.Value.Date.Add(time.Value.TimeOfDay);

            return result;
        }

        /// <summary>
        /// The date and time in a form usable in a file name, e.g. "20240131_154501".
        /// </summary>
        public static string ToDateTimeFileNameString(this DateTime date)
        {
            return date.ToString("yyyyMMdd_HHmmss");
        }
    }
}
