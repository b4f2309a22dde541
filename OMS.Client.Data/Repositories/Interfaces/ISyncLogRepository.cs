/*
 * Declares basic save, read, delete and clear operations for sync log records, with no remote-id
 * lookup or search.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ISyncLogRepository
{
	Task<object> SaveInTransaction(SyncLogEntity entity);
	Task<SyncLogEntity> GetEntityById(long id);
	Task<object> Save(SyncLogEntity entity);
	Task<IList<SyncLogEntity>> GetAll();
	Task<bool> Delete(long id);
	Task<IList<SyncLogEntity>> GetByIds(IList<long> ids);
    Task<bool> DeleteAllData();
}
