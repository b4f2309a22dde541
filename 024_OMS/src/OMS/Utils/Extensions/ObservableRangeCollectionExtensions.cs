namespace OMS.Utils;

public static class ObservableRangeCollectionExtensions
{
    /// <summary>
    /// Copies the items, in order, into a new range collection.
    /// </summary>
    public static ObservableRangeCollection<T> ToObservableRangeCollection<T>(this IEnumerable<T> source)
    {
        return new ObservableRangeCollection<T>(source);
    }

    /// <summary>
    /// Runs the action on each item, in order.
    /// </summary>
    public static void ForEach<T>(this ObservableRangeCollection<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    /// <summary>
    /// The index of the first item that matches, or -1 when none does.
    /// </summary>
    public static int FindIndex<T>(this ObservableRangeCollection<T> source, Predicate<T> match)
    {
        for (var i = 0; i < source.Count; i++)
        {
            if (match(source[i]))
            {
                return i;
            }
        }

        return -1;
    }
}
