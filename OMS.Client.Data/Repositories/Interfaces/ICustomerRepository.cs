/*
 * Declares customer storage: single and bulk saves, lookups by local or remote ids, and two
 * searches over a CustomerFilter.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ICustomerRepository
{
	Task<object> SaveInTransaction(CustomerEntity entity);
	Task<CustomerEntity> GetEntityById(long id);
	Task<object> Save(CustomerEntity entity);
	Task<bool> Delete(long id);
	Task<IList<CustomerEntity>> GetByIds(IList<long> ids);
	Task<IList<CustomerEntity>> GetByRemoteIds(IList<long> ids);
	/// <summary>
	/// Returns the short CustomerShortDto form. Search returns full CustomerDto records, and
	/// GetDtoByRemoteIds also returns the short form.
	/// </summary>
	Task<IList<CustomerShortDto>> SearchByName(CustomerFilter customerFilter);
	Task<IList<CustomerDto>> Search(CustomerFilter customerFilter);
	Task<IList<CustomerShortDto>> GetDtoByRemoteIds(IList<long> ids);
	Task<bool> DeleteAllData();
	Task<object> SaveBulk(IList<CustomerEntity> entities);
}
