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
}
