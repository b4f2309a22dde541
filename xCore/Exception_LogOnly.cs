/*
 * Sealed exception carrying only a message, whose CachedType exposes its own Type, captured once
 * when the class initializes.
 */
using System;
using System.Reflection;

namespace xCore
{
    public sealed class Exception_LogOnly : Exception
    {
        private static Type _CachedType = MethodBase.GetCurrentMethod().DeclaringType;

        public static Type CachedType => _CachedType;

        public Exception_LogOnly(string message) : base(message)
        {
        }
    }
}
