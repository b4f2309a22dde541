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
    /// The column keys that name no readable property of the rows, so an export of the rows cannot
    /// fill them.
    /// </summary>
    public static IList<string> GetInvalidColumns<T>(this ObservableRangeCollection<T> source, IEnumerable<string> columnKeys)
    {
        var properties = typeof(T).GetProperties().Where(x => x.CanRead).Select(x => x.Name).ToHashSet();
        return (columnKeys ?? Enumerable.Empty<string>()).Where(x => !properties.Contains(x)).ToList();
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
