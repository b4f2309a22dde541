/*
 * Declares storage for offline sale orders. Search and GetCount take the same
 * OfflineSaleOrderFilter, so one filter can produce a page and its total.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Filters;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ISaleOrderRepository
{
	Task<object> SaveInTransaction(SaleOrderEntity entity);
	Task<SaleOrderEntity> GetEntityById(long id);
	Task<object> Save(SaleOrderEntity entity);
	/// <summary>
	/// Both delete methods take the whole entity, one without a transaction and one within.
	/// </summary>
	Task<bool> Delete(SaleOrderEntity entity);
	Task<bool> DeleteInTransaction(SaleOrderEntity entity);
	Task<IList<SaleOrderEntity>> GetByIds(IList<long> ids);
	Task<IList<SaleOrderEntity>> Search(OfflineSaleOrderFilter filter);
	Task<IList<SaleOrderEntity>> GetByRemoteIds(IList<long> ids);
	Task<int> GetCount(OfflineSaleOrderFilter filter);
	Task<bool> DeleteAllData();
}
