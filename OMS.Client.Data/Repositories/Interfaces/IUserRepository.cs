/*
 * Declares user storage, with single and batch lookup by remote id and a lookup of one user by
 * email.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IUserRepository
{
    Task<object> SaveInTransaction(UserEntity entity);
    Task<UserEntity> GetEntityById(long id);
    Task<object> Save(UserEntity entity);
    Task<IList<UserEntity>> GetAll();
    Task<bool> Delete(long id);
    Task<IList<UserEntity>> GetByIds(IList<long> ids);
	Task<UserEntity> GetByRemoteId(long id);
	Task<IList<UserEntity>> GetByRemoteIds(IList<long> ids);
	/// <summary>
	/// Returns a single UserEntity for the given login string.
	/// </summary>
	Task<UserEntity> SearchByEmail(string login);
    Task<bool> DeleteAllData();
}
