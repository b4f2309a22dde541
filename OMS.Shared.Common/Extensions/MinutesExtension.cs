/*
 * Splits a nullable minute count into day, hour and minute parts, and joins such parts back into a
 * total. Each part is found with remainders by 1440 and 60, so for 1,565 minutes GetDays gives 1,
 * GetHours 2 and GetMinutes 5. Null input gives null from each getter through lifted nullable
 * arithmetic.
 */
namespace OMS.Shared.Common.Extensions
{
    public static class MinutesExtension
    {
        public static long? GetDays(this long? minutes)
        {
            const long minutesPerDay = 24 * 60;
            // Subtracting the remainder before dividing gives the same whole days as integer
            // division. With negative input, C#'s % keeps the sign, so -90 gives 0 days.
            var remainingMinutesFromDays = minutes % minutesPerDay;
            var days = minutes - remainingMinutesFromDays;

            return days / minutesPerDay;
        }

        public static long? GetHours(this long? minutes)
        {
            if (!minutes.HasValue)
            {
                return null;
            }

            const long minutesPerDay = 24 * 60;
            const long minutesPerHour = 60;
            // Hours come only from the minutes left after whole days are removed, so the result
            // stays in 0 to 23 for non-negative input.
            var remainingMinutesFromDays = minutes % minutesPerDay;
            var remainingMinutesFromHours = remainingMinutesFromDays % minutesPerHour;
            var hours = remainingMinutesFromDays - remainingMinutesFromHours;

            return hours / minutesPerHour;
        }

        public static long? GetMinutes(this long? minutes)
        {
            const long minutesPerDay = 24 * 60;
            const long minutesPerHour = 60;
            var remainingMinutesFromDays = minutes % minutesPerDay;

            return remainingMinutesFromDays % minutesPerHour;
        }

        /// <summary>
        /// Null parts are skipped and count as zero; the result is null only when all three parts
        /// are null. For example, days 1 and minutes 5 with no hours give 1445.
        /// </summary>
        public static long? GetTotalMinutes(long? minutes, long? hours, long? days)
        {
            if (minutes == null && hours == null && days == null) return null;

            const long minutesPerDay = 24 * 60;
            const long minutesPerHours = 60;
            
            long? result = 0;
            
            if (days != null)
            {
                result += days.Value * minutesPerDay;
            }

            if (hours != null)
            {
                result += hours.Value * minutesPerHours;
            }

            if (minutes != null)
            {
                result += minutes.Value;
            }

            return result;
        }
    }
}
