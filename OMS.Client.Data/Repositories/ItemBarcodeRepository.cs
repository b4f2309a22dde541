/*
 * Loads item barcode rows by local id, RemoteId or owning ItemId, and saves batches of them.
 * Lookups go through the DataProvider's QueryOver. SaveBulk opens its own stateless session and
 * transaction, inserts new entities before updating existing ones, and returns true once
 * committed.
 */
namespace OMS.Client.Data.Repositories
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Core;
    using Entities;
    using Interfaces;
    using NHibernate;

    public class ItemBarcodeRepository : RepositoryBase<ItemBarcodeEntity>, IItemBarcodeRepository
    {
        /// <inheritdoc />
        public ItemBarcodeRepository(DataProvider dataProvider)
            : base(dataProvider)
        {
        }

        public Task<IList<ItemBarcodeEntity>> GetByIds(IList<long> ids)
        {
            return DataProvider.QueryOver<ItemBarcodeEntity>()
                .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
                .ListAsync();
        }

        public Task<IList<ItemBarcodeEntity>> GetByRemoteIds(IList<long> ids)
        {
            // Matches on RemoteId; rows without one are never returned.
            return DataProvider.QueryOver<ItemBarcodeEntity>()
                .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
                .ListAsync();
        }

        public Task<IList<ItemBarcodeEntity>> GetByItemIds(IList<long> ids)
        {
            // Returns every barcode belonging to any of the given items, so one item can
            // contribute several rows.
            return DataProvider.QueryOver<ItemBarcodeEntity>()
                .WhereRestrictionOn(x => x.ItemId).IsIn(ids.ToArray())
                .ListAsync();
        }
        public async Task<object> SaveBulk(IList<ItemBarcodeEntity> entities)
        {
            // IsNew decides the call: new entities go to Insert and the rest to Update, all inside
            // one transaction that is committed only after both loops finish.
            var entitiesToUpdate = entities.Where(x => !x.IsNew).ToList();
            var entitiesToInsert = entities.Where(x => x.IsNew).ToList();

            using (var session = DataProvider.OpenStatelessSession())
            {
                using (var transaction = session.BeginTransaction())
                {
                    transaction.Begin();
                    foreach (var entity in entitiesToInsert)
                    {
                        await session.InsertAsync(entity);
                    }

                    foreach (var entity in entitiesToUpdate)
                    {
                        await session.UpdateAsync(entity);
                    }

                    await transaction.CommitAsync();
                    return true;
                }
            }
        }
    }
}
