/*
 * Reads customer price level rows through NHibernate QueryOver queries and writes batches of them
 * through a stateless session. Each lookup builds an IN restriction on one column (local id,
 * remote id or customer id), or pairs a customer or customer list with a list of item ids, and
 * returns the matching rows asynchronously. SaveBulk splits its input by IsNew so that new rows
 * are inserted and existing rows are updated inside one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;

namespace OMS.Client.Data.Repositories;

public class CustomerPriceLevelRepository(DataProvider dataProvider)
    : RepositoryBase<CustomerPriceLevelEntity>(dataProvider), ICustomerPriceLevelRepository
{
    public Task<IList<CustomerPriceLevelEntity>> GetByIds(IList<long> ids)
    {
        return DataProvider
            .QueryOver<CustomerPriceLevelEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync<CustomerPriceLevelEntity>();
    }

    public Task<IList<CustomerPriceLevelEntity>> GetByRemoteIds(IList<long> ids)
    {
        return DataProvider
            .QueryOver<CustomerPriceLevelEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync<CustomerPriceLevelEntity>();
    }

    public Task<IList<CustomerPriceLevelEntity>> GetByCustomerIds(IList<long> ids)
    {
        return DataProvider
            .QueryOver<CustomerPriceLevelEntity>()
            .WhereRestrictionOn(x => x.CustomerId).IsIn(ids.ToArray())
            .ListAsync<CustomerPriceLevelEntity>();
    }


    public Task<IList<CustomerPriceLevelEntity>> LoadByCustomerAndItems(long? customerId, List<long?> itemIds)
    {
        return DataProvider
            .QueryOver<CustomerPriceLevelEntity>()
            .Where(x => x.CustomerId == customerId)
            .AndRestrictionOn(x => x.ItemId).IsIn(itemIds)
            .ListAsync<CustomerPriceLevelEntity>();
    }

    public Task<IList<CustomerPriceLevelEntity>> LoadByCustomersAndItems(List<long> customerIds, List<long> itemIds)
    {
        return DataProvider
            .QueryOver<CustomerPriceLevelEntity>()
            .WhereRestrictionOn(x => x.CustomerId).IsIn(customerIds)
            .AndRestrictionOn(x => x.ItemId).IsIn(itemIds)
            .ListAsync<CustomerPriceLevelEntity>();
    }

    public async Task<object> SaveBulk(IList<CustomerPriceLevelEntity> entities)
    {
        // Each entity goes into exactly one of the two lists, chosen by IsNew, before any session
        // is opened.
        var entitiesToUpdate = entities.Where(x => !x.IsNew).ToList();
        var entitiesToCreate = entities.Where(x => x.IsNew).ToList();

        using (var session = DataProvider.OpenStatelessSession())
        using (var transaction = session.BeginTransaction())
        {
            transaction.Begin();

            // Inserts run before updates, with one awaited call per entity, and the stateless
            // session writes each row as given without cascading to related objects.
            foreach (var entity in entitiesToCreate)
                await session.InsertAsync(entity);

            foreach (var entity in entitiesToUpdate)
                await session.UpdateAsync(entity);

            // All inserts and updates become visible together here; if any call throws, the using
            // blocks dispose the transaction before this commit runs.
            await transaction.CommitAsync();
        }

        // The result is always true once the commit finishes, and failures reach the caller as
        // exceptions.
        return true;
    }
}
