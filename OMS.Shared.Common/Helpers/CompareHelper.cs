/*
 * Compares two values with EqualityComparer<T>.Default, which uses IEquatable<T> when T implements
 * it and treats two nulls as equal.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers
{
    public class CompareHelper
    {
        public static bool Compare<T>(T x, T y)
        {
            var comparer = EqualityComparer<T>.Default;
            return comparer.Equals(x, y);
        }
    }
}
