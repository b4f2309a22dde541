using System;

namespace OMS.Utils.Extensions
{
    // Read by the code, not declared in the first commit.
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
