/*
 * Queries tax items through DataProvider. The whole-table lookup and the lookups by an id list, on
 * local Id or RemoteId, return entities, while Search applies an optional name filter, pages the
 * result and returns DTOs from JsonObject.
 */
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Taxes;

namespace OMS.Client.Data.Repositories;

public class TaxItemRepository(DataProvider dataProvider) : RepositoryBase<TaxItemEntity>(dataProvider), ITaxItemRepository
{
    public async Task<IList<TaxItemEntity>> GetAll()
    {
        return await DataProvider
            .QueryOver<TaxItemEntity>()
            .ListAsync();
    }

    public async Task<IList<TaxItemEntity>> GetByIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<TaxItemEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync();
    }

    public async Task<IEnumerable<TaxItemDto>> Search(NameFilter filter)
    {
        // The base-class CheckFilterParams runs on the filter before any query is built.
        CheckFilterParams(filter);

        var query = DataProvider.QueryOver<TaxItemEntity>();
        if (!string.IsNullOrEmpty(filter.Name))
        {
            query.Where(x => x.Name.IsLike(filter.Name, NHibernate.Criterion.MatchMode.Anywhere));
        }

        // Paging applies after the optional name filter; for example, Skip 20 with Take 10 returns
        // the third block of ten matches.
        query.Skip(filter.Skip).Take(filter.Take);
        var data = await query.ListAsync();
        return data.Select(x => x.JsonObject()).ToList();
    }

    public async Task<IList<TaxItemEntity>> GetByRemoteIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<TaxItemEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync();
    }
}
