using System;

namespace OMS.Shared.Common.Extensions
{
    public static class DateDefaultExtensions
    {
        /// <summary>
        /// Whether the date is set to exactly default(DateTime) (an unset date sent as a value); false
        /// for null.
        /// </summary>
        public static bool IsExactlyDefaultDate(this DateTime? date) => date.HasValue && date.Value == default;
    }
}
