/*
 * Declares tax-item storage, in which Search takes a NameFilter and returns an IEnumerable of
 * TaxItemDto rather than a list.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Taxes;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ITaxItemRepository
{
	Task<object> SaveInTransaction(TaxItemEntity entity);
	Task<TaxItemEntity> GetEntityById(long id);
	Task<object> Save(TaxItemEntity entity);
	Task<IList<TaxItemEntity>> GetAll();
	Task<bool> Delete(long id);
	Task<IList<TaxItemEntity>> GetByIds(IList<long> ids);
	Task<IEnumerable<TaxItemDto>> Search(NameFilter filter);
	Task<IList<TaxItemEntity>> GetByRemoteIds(IList<long> ids);
	Task<bool> DeleteAllData();
}
