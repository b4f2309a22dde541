/*
 * Declares saving, reading all and clearing of module settings, with no per-record lookup.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces
{
	public interface IModuleSettingsRepository
	{
		Task<object> SaveInTransaction(ModuleSettingsEntity entity);
		Task<IList<ModuleSettingsEntity>> GetAll();
        Task<bool> DeleteAllData();
    }
}
