/*
 * Queries warehouses through DataProvider. The whole-table lookup and the lookups by an id list,
 * on local Id or RemoteId, return entities. Search combines an optional name filter with an
 * optional RemoteId list, pages the result and maps each row to a DTO with JsonObject.
 */
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;

namespace OMS.Client.Data.Repositories;

public class WarehouseRepository(DataProvider dataProvider) : RepositoryBase<WarehouseEntity>(dataProvider), IWarehouseRepository
{
    public async Task<IList<WarehouseEntity>> GetAll()
    {
        return await DataProvider
            .QueryOver<WarehouseEntity>()
            .ListAsync();
    }

    public async Task<IList<WarehouseEntity>> GetByIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<WarehouseEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync();
    }

    public async Task<IList<WarehouseDto>> Search(WarehouseFilter filter)
    {
        var query = DataProvider
                        .QueryOver<WarehouseEntity>();
        if (!string.IsNullOrEmpty(filter.Name))
        {
            query.Where(x => x.Name.IsLike(filter.Name, NHibernate.Criterion.MatchMode.Anywhere));
        }
        // filter.Ids holds remote ids, not local ones; a null or empty list adds no restriction,
        // and when both filters are set, a row must match both.
        if (filter.Ids != null && filter.Ids.Count > 0)
        {
            query.WhereRestrictionOn(x => x.RemoteId).IsIn(filter.Ids.ToArray());
        }

        // For example, Skip 0 with Take 50 returns the first fifty matches after both filters.
        query.Skip(filter.Skip).Take(filter.Take);
        var data = await query.ListAsync();
        return data.Select(x => x.JsonObject()).ToList();
    }

    public async Task<IList<WarehouseEntity>> GetByRemoteIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<WarehouseEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync();
    }
}
