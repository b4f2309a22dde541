/*
 * Turns an optional id into a list holding its value, or into an empty list when the id is null.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Extensions
{
    public static class Int64Extensions
    {
        public static IList<long> ToList(this long? id)
        {
            if (id.HasValue)
            {
                return new List<long> { id.Value };
            }

            return new List<long>();
        }
    }
}
