// Stand-in for DevExpress.Data.Extensions (DevExpress is not served by any registry): sequence helpers,
// written from the callers in this repository.
namespace DevExpress.Data.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Position of the first item that matches, or -1 when none does.</summary>
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item)) return index;
                index++;
            }
            return -1;
        }
    }
}
