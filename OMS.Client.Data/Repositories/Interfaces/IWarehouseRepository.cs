/*
 * Declares warehouse storage, with lookups by local or remote ids, a full listing, and a
 * WarehouseFilter search that returns WarehouseDto records.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IWarehouseRepository
{
    Task<object> SaveInTransaction(WarehouseEntity entity);
    Task<WarehouseEntity> GetEntityById(long id);
    Task<object> Save(WarehouseEntity entity);
    Task<IList<WarehouseEntity>> GetAll();
    Task<bool> Delete(long id);
    Task<IList<WarehouseEntity>> GetByIds(IList<long> ids);
    /// <summary>
    /// Returns DTOs, while GetAll and the id lookups return entities.
    /// </summary>
    Task<IList<WarehouseDto>> Search(WarehouseFilter filter);
    Task<IList<WarehouseEntity>> GetByRemoteIds(IList<long> ids);
    Task<bool> DeleteAllData();
}
