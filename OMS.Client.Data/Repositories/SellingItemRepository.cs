/*
 * Reads and writes selling items through NHibernate QueryOver queries from DataProvider. Lookups
 * by local Id or by RemoteId return every matching row. Search first finds a page of item ids,
 * either from an exact barcode match or by filtering items joined to their barcodes, and in both
 * cases then loads those items through GetByIds. SaveBulk splits the input by IsNew and writes it
 * in one stateless session and transaction, inserts first and updates second.
 */
using System.Linq.Expressions;
using NHibernate.Criterion;
using NHibernate.Criterion.Lambda;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Filter;

namespace OMS.Client.Data.Repositories;

public class SellingItemRepository(DataProvider dataProvider) : RepositoryBase<SellingItemEntity>(dataProvider), ISellingItemRepository
{
    /// <summary>
    /// Only rows whose Id is in ids come back; ids with no row are simply absent, and a repeated id
    /// does not repeat its row.
    /// </summary>
    public async Task<IList<SellingItemEntity>> GetByIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<SellingItemEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync();
    }

    /// <summary>
    /// Matches on RemoteId instead of Id, so several rows sharing one RemoteId are all returned.
    /// </summary>
    public async Task<IList<SellingItemEntity>> GetByRemoteIds(IList<long> ids)
    {
        return await DataProvider
            .QueryOver<SellingItemEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync();
    }

    public async Task<IList<SellingItemEntity>> Search(SellingItemFilter filter)
    {
        if (filter.SearchOnlyByBarcode)
        {
            // On the barcode-only path, Skip and Take page barcode rows, not items, and
            // filter.Name must equal the whole barcode.
            var barcodes = DataProvider.QueryOver<ItemBarcodeEntity>()
                .Where(x => x.Barcode.IsLike(filter.Name, MatchMode.Exact))
                .Skip(filter.Skip)
                .Take(filter.Take);

            // This query runs synchronously; an item with two matching barcodes yields its ItemId
            // twice, and GetByIds still returns that item once.
            var selectedIds = barcodes.List().Select(x => x.ItemId).ToList();

            return await GetByIds(selectedIds);
        }

        ItemBarcodeEntity barcodeAlias = null;
        // The left join keeps items that have no barcode, and it gives one row per barcode, which
        // the distinct id projection below collapses.
        var query = DataProvider
            .QueryOver<SellingItemEntity>()
            .Left.JoinAlias(x => x.Barcodes, () => barcodeAlias);

        if (!string.IsNullOrEmpty(filter.Name) && !filter.SearchOnlyByBarcode)
        {
            // filter.Name matches anywhere in the name or the description; for example, "ola" hits
            // an item named "Cola 0.5".
            query.Where(Restrictions.Or(
                Restrictions.Where<SellingItemEntity>(x => x.Name.IsLike(filter.Name, MatchMode.Anywhere)),
                Restrictions.Where<SellingItemEntity>(x => x.Description.IsLike(filter.Name, MatchMode.Anywhere))
            ));
        }

        if (filter.SearchOnlyByBarcode)
        {
            query.And(x => barcodeAlias.Barcode == filter.Name);
        }

        if (filter.NeedOnlyMisc)
        {
            query.And(x => x.IsMisc);
        }

        // Paging is applied to distinct item ids, so an item with several barcodes uses up only
        // one slot in the page.
        var pagedIds = await query
            .Select(Projections.Distinct(Projections.Id()))
            .Skip(filter.Skip).Take(filter.Take)
            .ListAsync<long>();

        // The items of the page are then loaded by id.
        return await GetByIds(pagedIds);
    }
    
    public async Task<object> SaveBulk(IList<SellingItemEntity> entities)
    {
        // Each entity lands in exactly one list, chosen by IsNew.
        var entitiesToUpdate = entities.Where(x => !x.IsNew).ToList();
        var entitiesToCreate = entities.Where(x => x.IsNew).ToList();

        // A stateless session writes each entity directly, with no change tracking. If an insert
        // or update throws, CommitAsync is never reached and the transaction is disposed
        // uncommitted.
        using (var session = DataProvider.OpenStatelessSession())
        using (var transaction = session.BeginTransaction())
        {
            transaction.Begin();

            foreach (var model in entitiesToCreate)
            {
                await session.InsertAsync(model);
            }

            foreach (var model in entitiesToUpdate)
            {
                await session.UpdateAsync(model);
            }

            await transaction.CommitAsync();

            // Once the commit returns, the result is true; a failure surfaces as an exception
            // instead.
            return true;
        }
    }
}
