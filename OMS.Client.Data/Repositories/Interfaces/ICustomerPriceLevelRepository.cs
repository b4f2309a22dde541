/*
 * Declares storage for customer price levels. Lookups go by local, remote or customer ids, or by a
 * customer and item combination. SaveBulk writes many entities in one call.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Enums;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ICustomerPriceLevelRepository
{
	Task<object> SaveInTransaction(CustomerPriceLevelEntity entity);
	Task<CustomerPriceLevelEntity> GetEntityById(long id);
	Task<object> Save(CustomerPriceLevelEntity entity);
    Task<bool> Delete(long id);
	Task<IList<CustomerPriceLevelEntity>> GetByIds(IList<long> ids);
	Task<IList<CustomerPriceLevelEntity>> GetByRemoteIds(IList<long> ids);
	Task<IList<CustomerPriceLevelEntity>> GetByCustomerIds(IList<long> ids);
	Task<bool> DeleteAllData();
    /// <summary>
    /// Takes a nullable customer id and nullable item ids. LoadByCustomersAndItems instead takes
    /// lists of non-null ids for several customers.
    /// </summary>
    Task<IList<CustomerPriceLevelEntity>> LoadByCustomerAndItems(long? customerId, List<long?> itemIds);
	Task<IList<CustomerPriceLevelEntity>> LoadByCustomersAndItems(List<long> customerIds, List<long> itemIds);
	Task<object> SaveBulk(IList<CustomerPriceLevelEntity> entities);
}
