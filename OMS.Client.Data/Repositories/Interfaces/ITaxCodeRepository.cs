/*
 * Declares tax-code storage, in which Search takes a plain name string rather than a filter object
 * and returns TaxCodeDto records.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Taxes;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ITaxCodeRepository
{
	Task<object> SaveInTransaction(TaxCodeEntity entity);
	Task<TaxCodeEntity> GetEntityById(long id);
	Task<object> Save(TaxCodeEntity entity);
	Task<IList<TaxCodeEntity>> GetAll();
	Task<bool> Delete(long id);
	Task<IList<TaxCodeEntity>> GetByIds(IList<long> ids);
	Task<IList<TaxCodeDto>> Search(string name);
	Task<IList<TaxCodeEntity>> GetByRemoteIds(IList<long> ids);
	Task<bool> DeleteAllData();
}
