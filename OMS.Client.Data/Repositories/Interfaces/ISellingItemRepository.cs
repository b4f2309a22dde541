/*
 * Declares storage for selling items: single and bulk saves, lookups by local or remote ids, and a
 * SellingItemFilter search that returns entities rather than DTOs.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Filter;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ISellingItemRepository
{
	Task<object> SaveInTransaction(SellingItemEntity entity);
	Task<SellingItemEntity> GetEntityById(long id);
	Task<object> Save(SellingItemEntity entity);
	Task<bool> Delete(long id);
	Task<IList<SellingItemEntity>> GetByIds(IList<long> ids);
	Task<IList<SellingItemEntity>> GetByRemoteIds(IList<long> ids);
	Task<IList<SellingItemEntity>> Search(SellingItemFilter filter);
	Task<bool> DeleteAllData();
	Task<object> SaveBulk(IList<SellingItemEntity> entities);
}
