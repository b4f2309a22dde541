using System.Collections.Generic;
using System.Linq;

namespace OMS.Domain.Extensions;

public static class EnumerableExtensions
{
    /// <summary>
    /// The sequence itself, or an empty one when it is null.
    /// </summary>
    public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source) => source ?? Enumerable.Empty<T>();
}
