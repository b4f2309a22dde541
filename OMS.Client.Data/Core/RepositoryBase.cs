/*
 * Every method works on DataProvider.Session, so the repositories of a scope share one set of
 * tracked entities. The *InTransaction methods flush at once, so the SQL runs and database errors
 * surface before the caller commits.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Base.Extensions;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Client.Data.Core;

/// <summary>
/// The reads and writes every repository shares. The *InTransaction methods join the transaction
/// the scope's ITransactionProvider opened; Save, Delete and DeleteAllData run in their own.
/// </summary>
public abstract class RepositoryBase<TEntity> where TEntity : EntityBase
{
    protected RepositoryBase(DataProvider dataProvider)
    {
        DataProvider = dataProvider;
    }

    protected DataProvider DataProvider { get; }

    protected static void CheckFilterParams(BaseFilter filter)
    {
        filter.CheckFilterParams();
    }

    public Task<TEntity> GetEntityById(long id)
    {
        return DataProvider.Session.GetAsync<TEntity>(id);
    }

    public async Task<object> SaveInTransaction(TEntity entity)
    {
        await DataProvider.Session.SaveOrUpdateAsync(entity);
        await DataProvider.Session.FlushAsync();
        return entity.Id;
    }

    public async Task<object> Save(TEntity entity)
    {
        // The using disposes the transaction when the method exits, so if SaveOrUpdateAsync or
        // CommitAsync throws, the uncommitted work is rolled back.
        using var transaction = DataProvider.Session.BeginTransaction();
        await DataProvider.Session.SaveOrUpdateAsync(entity);
        await transaction.CommitAsync();
        return entity.Id;
    }

    public async Task<bool> DeleteInTransaction(TEntity entity)
    {
        await DataProvider.Session.DeleteAsync(entity);
        await DataProvider.Session.FlushAsync();
        return true;
    }

    public async Task<bool> Delete(TEntity entity)
    {
        using var transaction = DataProvider.Session.BeginTransaction();
        await DataProvider.Session.DeleteAsync(entity);
        await transaction.CommitAsync();
        return true;
    }

    public async Task<bool> Delete(long id)
    {
        // For an unknown id GetAsync yields null, and the method returns false without opening a
        // transaction.
        var entity = await GetEntityById(id);
        if (entity == null)
        {
            return false;
        }

        return await Delete(entity);
    }

    public async Task<bool> DeleteAllData()
    {
        using var transaction = DataProvider.Session.BeginTransaction();
        // The HQL bulk delete runs in the database without loading entities, so the session still
        // holds the old ones. Clear then drops them, so later reads do not return deleted rows.
        await DataProvider.Session.CreateQuery("delete from " + typeof(TEntity).FullName).ExecuteUpdateAsync();
        await transaction.CommitAsync();
        DataProvider.Session.Clear();
        return true;
    }
}
