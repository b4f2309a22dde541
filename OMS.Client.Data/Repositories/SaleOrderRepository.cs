using System.Threading.Tasks;
using System.Linq;
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Filters;
using OMS.Client.Data.Repositories.Interfaces;
using System.Collections.Generic;

namespace OMS.Client.Data.Repositories;

/// <summary>
/// Queries over the sale orders stored locally on the client. Search and GetCount build the same
/// base restrictions from OfflineSaleOrderFilter.
/// </summary>
public class SaleOrderRepository : RepositoryBase<SaleOrderEntity>, ISaleOrderRepository
{
    public SaleOrderRepository(DataProvider dataProvider) : base(dataProvider)
    {
    }

    /// <summary>
    /// Gets order through ids from database
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public Task<IList<SaleOrderEntity>> GetByIds(IList<long> ids)
        => DataProvider.QueryOver<SaleOrderEntity>()
            .WhereRestrictionOn(x => x.Id)
            .IsIn(ids.ToArray())
            .ListAsync();

    /// <summary>
    /// Gets orders with filter from database
    /// </summary>
    /// <param name="filter"></param>
    /// <returns></returns>
    public Task<IList<SaleOrderEntity>> Search(OfflineSaleOrderFilter filter)
    {
        // Every search is limited to one sync state. IsSynced chooses between orders already sent
        // to the server and those still pending, never both.
        var query = DataProvider.QueryOver<SaleOrderEntity>()
            .Where(x => x.SyncedToLive == filter.IsSynced);

        // A null or empty Name adds no restriction. Otherwise the match is a LIKE with the name in
        // any position, for example "abc" matching "xabcx".
        if (!string.IsNullOrEmpty(filter.Name))
        {
            query.And(x => x.Name!.IsLike(filter.Name, MatchMode.Anywhere));
        }

        // UpdatedTo bounds CreateDate here, inclusively, not an update date.
        if (filter.UpdatedTo.HasValue)
        {
            query.And(x => x.CreateDate <= filter.UpdatedTo);
        }

        // Paging is applied after the filters. Skip 20 with Take 10 returns the third page of ten.
        query.Skip(filter.Skip);
        query.Take(filter.Take);

        return query.ListAsync();
    }

    /// <summary>
    /// Builds the same sync-state, name and UpdatedTo restrictions as Search, and
    /// returns a row count.
    /// </summary>
    public Task<int> GetCount(OfflineSaleOrderFilter filter)
    {
        var query = DataProvider.QueryOver<SaleOrderEntity>()
            .Where(x => x.SyncedToLive == filter.IsSynced);

        if (!string.IsNullOrEmpty(filter.Name))
        {
            query.And(x => x.Name!.IsLike(filter.Name, MatchMode.Anywhere));
        }

        if (filter.UpdatedTo.HasValue)
        {
            query.And(x => x.CreateDate <= filter.UpdatedTo);
        }

        // Skip and Take are applied to the count query as given by the filter.
        query.Skip(filter.Skip);
        query.Take(filter.Take);

        return query.RowCountAsync();
    }

    /// <summary>
    /// Gets orders through remote ids from database
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public Task<IList<SaleOrderEntity>> GetByRemoteIds(IList<long> ids)
            => DataProvider.QueryOver<SaleOrderEntity>()
            .WhereRestrictionOn(x => x.RemoteId)
            .IsIn(ids.ToArray())
            .ListAsync();

}
