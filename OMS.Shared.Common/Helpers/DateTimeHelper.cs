using System;

namespace OMS.Shared.Common.Helpers
{
    public static class DateTimeHelper
    {

        /// <summary>
        /// Convert Unix time value to a DateTime object. (Milliseconds format)
        /// </summary>
        /// <param name="milliseconds">The Unix time stamp you want to convert to DateTime. (milliseconds format)</param>
        /// <returns>Returns a DateTime object that represents value of the Unix time.</returns>
        public static DateTime UnixMillisecondsToDateTime(long milliseconds)
        {
            // The result has Utc kind; callers must convert it for local display.
            System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

            dtDateTime = dtDateTime.AddMilliseconds(milliseconds);
            return dtDateTime;
        }

        /// <summary>
        /// Trim seconds and miliseconds from Date
        /// </summary>
        /// <param name="dateTime">Nullable Date Time</param>
        /// <returns>Nullable Date Time object.</returns>
        public static DateTime? Trim(this DateTime? dateTime)
        {
            return TrimInternal(dateTime);
        }

        /// <summary>
        /// Trim seconds and miliseconds from Date
        /// </summary>
        /// <param name="dateTime">Date Time value</param>
        /// <returns>Nullable Date Time object.</returns>
        public static DateTime? Trim(this DateTime dateTime)
        {
            return TrimInternal(dateTime);
        }

        /// <summary>
        /// Checks if <typeparamref name="DateTime"/> is in a leap year
        /// </summary>
        /// <param name="dateTime">Date Time value</param>
        /// <returns><typeparamref name="bool"/> True - if it is | Date is behind 1200 | Year is not set</returns>
        public static bool IsLeapYear(this DateTime dateTime)
        {
            // Gregorian rule: century years such as 1900 are leap only when divisible by 400.
            return DateTime.IsLeapYear(dateTime.Year);
        }

        /// <summary>
        /// Checks if <typeparamref name="DateTime"/> is the end of the Feb month
        /// </summary>
        /// <param name="dateTime">Date Time value</param>
        /// <returns><typeparamref name="bool"/> True - if it is | Date is behind 1200 | Month is not set</returns>
        public static bool EndOfTheFeb(this DateTime dateTime)
        {
            if (dateTime.Month != 2)
                return false;

            // True only on the last day of February, when the next day falls in March.
            return dateTime.Month < dateTime.AddDays(1).Month;
        }

        /// <summary>
        /// Reset date to start of the day
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DateTime GetStartOfDay(this DateTime date)
        {
            return date.Date;
        }

        /// <summary>
        /// Get date which is later than <paramref name="other"/> (Or is equal)
        /// </summary>
        /// <param name="date">Operator date (preferer date)</param>
        /// <param name="other">Date to calc</param>
        /// <returns>Today (Or day ago) - Returns <paramref name="date"/>, Already scheduled date <paramref name="other"/>.</returns>
        public static DateTime Later(this DateTime date, DateTime other)
        {
            return date > other ? date : other;
        }

        /// <summary>
        /// Get milisecond before start of next day
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DateTime GetEndOfDay(this DateTime date)
        {
            // Last millisecond of the day, e.g. 23:59:59.999.
            return date.Date.AddDays(1).AddMilliseconds(-1);
        }

        private static DateTime? TrimInternal(DateTime? dateTime)
        {
            // Seconds and smaller are dropped; the new value has Unspecified kind whatever the
            // input kind.
            return dateTime == null
                ? null
                : (DateTime?)new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, dateTime.Value.Hour, dateTime.Value.Minute, 0);
        }
    }
}
