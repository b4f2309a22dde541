using System;

namespace xCore
{
    public static class CxStringExtensions
    {
        /// <summary>
        /// Equality ignoring case (ordinal).
        /// </summary>
        public static bool CxEqualsIC(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
