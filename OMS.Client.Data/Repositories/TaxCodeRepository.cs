/*
 * Queries tax codes through DataProvider. The whole-table lookup and the lookups by an id list, on
 * local Id or RemoteId, return entities, while Search returns DTOs built by each entity's
 * JsonObject.
 */
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Taxes;

namespace OMS.Client.Data.Repositories;

public class TaxCodeRepository(DataProvider dataProvider) : RepositoryBase<TaxCodeEntity>(dataProvider), ITaxCodeRepository
{
    public async Task<IList<TaxCodeEntity>> GetAll()
    {
        return await DataProvider
            .QueryOver<TaxCodeEntity>()
            .ListAsync();
    }

    public async Task<IList<TaxCodeEntity>> GetByIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<TaxCodeEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync();
    }

    public async Task<IList<TaxCodeDto>> Search(string name)
    {
        var query = DataProvider.QueryOver<TaxCodeEntity>();
        // A null or empty name adds no filter, so every tax code comes back, unpaged; otherwise
        // "VA" matches any name containing it.
        if (!string.IsNullOrEmpty(name))
        {
            query.Where(x => x.Name.IsLike(name, NHibernate.Criterion.MatchMode.Anywhere));
        }
        var data = await query.ListAsync();
        // The list is materialized here, so the caller gets the mapped DTOs rather than a deferred
        // projection.
        return data.Select(x => x.JsonObject()).ToList();
    }

    public async Task<IList<TaxCodeEntity>> GetByRemoteIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<TaxCodeEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync();
    }
}
