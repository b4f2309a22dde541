/*
 * A generic pair of From and To bounds; the parameterless constructor leaves both at the default
 * of T.
 */
namespace OMS.Models.Shared.Filter;

public class FromToFilter<T>
{
    public T From { get; set; }
    public T To { get; set; }
    public FromToFilter() { }
    public FromToFilter(T from, T to)
    {
        From = from;
        To = to;
    }
}
