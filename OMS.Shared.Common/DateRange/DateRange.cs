using System;

namespace OMS.Shared.Common.DateRange
{
    /// <summary>
    /// Represents an inclusive period of time.
    /// </summary>
    public class DateRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateRange"/> class.
        /// </summary>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        public DateRange(DateTime? startDate = null, DateTime? endDate = null)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// True only when both ends are null; a half-open range is not empty.
        /// </summary>
        public bool IsEmpty => !StartDate.HasValue && !EndDate.HasValue;

        /// <inheritdoc/>
        public override string ToString()
        {
            // Formats with two-digit years, so ranges in different centuries look alike; an empty
            // range renders as an empty string.
            if (StartDate.HasValue && EndDate.HasValue)
            {
                return $"{StartDate.Value:MM/dd/yy} - {EndDate.Value:MM/dd/yy}";
            }

            if (StartDate.HasValue)
            {
                return $"{StartDate.Value:MM/dd/yy}";
            }

            if (EndDate.HasValue)
            {
                return $"{EndDate.Value:MM/dd/yy}";
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the DateRange filter for this month
        /// </summary>
        /// <returns></returns>
        public static DateRange ThisMonth()
        {
            // Recomputed from today on every call; the result is a new mutable instance.
            return DateRangePresetHelper.GetDateRangeByPreset(DateRangePreset.ThisMonth);
        }
    }
}
