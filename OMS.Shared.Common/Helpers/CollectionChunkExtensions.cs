namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Splitting and joining of lists.
/// </summary>
public static class CollectionChunkExtensions
{
    /// <summary>
    /// The items in consecutive parts of at most chunkSize items, in order (250 items by 100 give
    /// 100, 100 and 50).
    /// </summary>
    public static IEnumerable<List<T>> ChunkBy<T>(this IList<T> source, int chunkSize)
    {
        for (var i = 0; i < source.Count; i += chunkSize)
        {
            yield return source.Skip(i).Take(chunkSize).ToList();
        }
    }

    /// <summary>
    /// The texts joined with the separator between them.
    /// </summary>
    public static string Join(this IEnumerable<string> source, string separator)
    {
        return string.Join(separator, source);
    }
}
