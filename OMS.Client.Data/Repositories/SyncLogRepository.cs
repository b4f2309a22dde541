/*
 * Reads sync log entries through DataProvider QueryOver queries. GetAll loads the whole table, and
 * GetByIds loads only the rows whose Id is in the given list, with no paging or ordering applied
 * to either.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Filter;

namespace OMS.Client.Data.Repositories;

public class SyncLogRepository(DataProvider dataProvider) : RepositoryBase<SyncLogEntity>(dataProvider), ISyncLogRepository
{
    public async Task<IList<SyncLogEntity>> GetAll()
    {
        return await DataProvider
            .QueryOver<SyncLogEntity>()
            .ListAsync();
    }

    public async Task<IList<SyncLogEntity>> GetByIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<SyncLogEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync();
    }
}
