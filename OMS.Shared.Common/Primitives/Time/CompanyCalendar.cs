using System;

namespace OMS.Shared.Common.Primitives.Time
{
    /// <summary>
    /// Converts UTC instants into the company's calendar using the company's UTC offset in hours.
    /// </summary>
    public static class CompanyCalendar
    {
        /// <summary>Today's date in the company timezone (midnight of that day).</summary>
        public static DateTime Today(int companyUtcOffsetHours)
        {
            return DayOf(DateTime.UtcNow, companyUtcOffsetHours);
        }

        /// <summary>The company-local calendar date of a UTC instant.</summary>
        public static DateTime DayOf(DateTime utcInstant, int companyUtcOffsetHours)
        {
            return utcInstant.AddHours(companyUtcOffsetHours).Date;
        }

        /// <summary>The company-local calendar date of a nullable UTC instant.</summary>
        public static DateTime? DayOf(DateTime? utcInstant, int companyUtcOffsetHours)
        {
            return utcInstant.HasValue ? DayOf(utcInstant.Value, companyUtcOffsetHours) : null;
        }

        /// <summary>
        /// UTC [start, end) window covering the company-local calendar day — for filtering UTC columns
        /// by the company's day instead of by the UTC date.
        /// </summary>
        public static (DateTime fromUtc, DateTime toUtc) UtcWindowOfDay(DateTime day, int companyUtcOffsetHours)
        {
            var start = day.Date;

            return (start.AddHours(-companyUtcOffsetHours), start.AddDays(1).AddHours(-companyUtcOffsetHours));
        }
    }
}
