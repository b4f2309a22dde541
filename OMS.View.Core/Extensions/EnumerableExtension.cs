/*
 * Adds each element of a sequence to any ICollection one by one, in enumeration order, through the
 * collection's own Add method.
 */
using System.Collections.Generic;

namespace OMS.View.Core.Extensions;

public static class EnumerableExtension
{
    public static void AddRange<T>(this ICollection<T> source, IEnumerable<T> collectionToAdd)
    {
        foreach (var element in collectionToAdd)
        {
            source.Add(element);
        }
    }
}
