/*
 * Reads SaleOrderMerchantDetailEntity rows through NHibernate QueryOver, using the DataProvider
 * passed to RepositoryBase. It offers lookups by Id, by RemoteId, by sale-order key text, and by
 * sync state with a date cutoff. Each method builds one query and returns the ListAsync task
 * without awaiting it.
 */
using System.Threading.Tasks;
using System.Linq;
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using System;
using System.Collections.Generic;

namespace OMS.Client.Data.Repositories;

public class SaleOrderMerchantDetailRepository : RepositoryBase<SaleOrderMerchantDetailEntity>,
    ISaleOrderMerchantDetailRepository
{
    public SaleOrderMerchantDetailRepository(DataProvider dataProvider) : base(dataProvider)
    {
    }

    /// <summary>
    /// Gets order through ids from database
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public Task<IList<SaleOrderMerchantDetailEntity>> GetByIds(IList<long> ids)
        => DataProvider.QueryOver<SaleOrderMerchantDetailEntity>()
            .WhereRestrictionOn(x => x.Id)
            .IsIn(ids.ToArray())
            .ListAsync();

    /// <summary>
    /// Gets orders through remote ids from database
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public Task<IList<SaleOrderMerchantDetailEntity>> GetByRemoteIds(IList<long> ids)
        => DataProvider.QueryOver<SaleOrderMerchantDetailEntity>()
            .WhereRestrictionOn(x => x.RemoteId)
            .IsIn(ids.ToArray())
            .ListAsync();


    /// <summary>
    /// Get SaleOrder MerchantDetail by saleorder's internal id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Task<IList<SaleOrderMerchantDetailEntity>> GetBySaleOrderInternalId(Guid id)
        => DataProvider.QueryOver<SaleOrderMerchantDetailEntity>()
            .Where(x => (x.SaleOrderKey!).IsLike(id.ToString(), MatchMode.Exact)).ListAsync();

    /// <summary>
    /// Matches rows that are marked SyncedToLive and whose UpdateDate or CreateDate is at or before
    /// dateTo. Either date is enough: with dateTo at noon, a row created in the morning but updated
    /// in the afternoon is still returned. Where UpdateDate is NULL in the database, the SQL
    /// comparison is unknown, so the row can match only through CreateDate.
    /// </summary>
    public Task<IList<SaleOrderMerchantDetailEntity>> LoadSyncedOrders(DateTime dateTo)
        => DataProvider.QueryOver<SaleOrderMerchantDetailEntity>()
            .Where(Restrictions.Or(Restrictions.Le(Projections.Property<SaleOrderMerchantDetailEntity>(x => x.UpdateDate), dateTo),
                Restrictions.Le(Projections.Property<SaleOrderMerchantDetailEntity>(x => x.CreateDate), dateTo)))
            .And(x => x.SyncedToLive)
            .ListAsync();
}
