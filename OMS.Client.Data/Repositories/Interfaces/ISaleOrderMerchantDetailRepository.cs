/*
 * Declares storage for merchant details attached to sale orders, found by local id, remote id or
 * the order's internal Guid.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ISaleOrderMerchantDetailRepository
{
	Task<object> SaveInTransaction(SaleOrderMerchantDetailEntity entity);
	Task<SaleOrderMerchantDetailEntity> GetEntityById(long id);
	Task<object> Save(SaleOrderMerchantDetailEntity entity);
	/// <summary>
	/// Deletion takes the whole entity inside a transaction, and there is no delete by id.
	/// </summary>
	Task<bool> DeleteInTransaction(SaleOrderMerchantDetailEntity entity);
	Task<IList<SaleOrderMerchantDetailEntity>> GetByIds(IList<long> ids);
	Task<IList<SaleOrderMerchantDetailEntity>> GetByRemoteIds(IList<long> ids);
	Task<IList<SaleOrderMerchantDetailEntity>> GetBySaleOrderInternalId(Guid id);
	/// <summary>
	/// Takes only an upper date bound, dateTo.
	/// </summary>
	Task<IList<SaleOrderMerchantDetailEntity>> LoadSyncedOrders(DateTime dateTo);
	Task<bool> DeleteAllData();
}
