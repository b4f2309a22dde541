using NHibernate;

namespace OMS.Client.Data.Core;

/// <summary>
/// Paging straight from the filters, whose Skip and Take are long.
/// </summary>
public static class QueryOverExtensions
{
    public static IQueryOver<TRoot> Skip<TRoot>(this IQueryOver<TRoot> query, long skip)
    {
        return query.Skip(checked((int)skip));
    }

    public static IQueryOver<TRoot> Take<TRoot>(this IQueryOver<TRoot> query, long take)
    {
        return query.Take(take > int.MaxValue ? int.MaxValue : (int)take);
    }
}
