/*
 * Looks up users through DataProvider QueryOver queries. The list lookups cover the whole table
 * and id lists on local Id or RemoteId, while the single-user lookups by RemoteId or by email
 * return null when nothing matches.
 */
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;

namespace OMS.Client.Data.Repositories;

public class UserRepository(DataProvider dataProvider) : RepositoryBase<UserEntity>(dataProvider), IUserRepository
{
    public async Task<IList<UserEntity>> GetAll()
    {
        return await DataProvider
            .QueryOver<UserEntity>()
            .ListAsync();
    }

    public async Task<IList<UserEntity>> GetByIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<UserEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync();
    }

    public async Task<UserEntity> GetByRemoteId(long id)
    {
        // Take(1) limits the query to one row, so SingleOrDefaultAsync yields that row or null
        // even when several users share the RemoteId.
        return await DataProvider
            .QueryOver<UserEntity>()
            .Where(x => x.RemoteId == id)
            .Take(1)
            .SingleOrDefaultAsync();
    }

    public async Task<IList<UserEntity>> GetByRemoteIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<UserEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync();
    }

    public async Task<UserEntity> SearchByEmail(string login)
    {
        // Exact match mode compares the whole email with LIKE rather than as a substring, and
        // Take(1) again keeps a duplicate from making the single-result call fail.
        return await DataProvider
            .QueryOver<UserEntity>()
            .Where(x => x.Email.IsLike(login, NHibernate.Criterion.MatchMode.Exact))
            .Take(1)
            .SingleOrDefaultAsync();
    }
}
