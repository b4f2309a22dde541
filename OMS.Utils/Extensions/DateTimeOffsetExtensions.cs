using System;

namespace OMS.Utils.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// The date and time the offset stands for, on this computer's clock.
        /// </summary>
        public static DateTime GetCurrentDateTime(this DateTimeOffset value)
        {
            return value.LocalDateTime;
        }
    }
}
