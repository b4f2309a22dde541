/*
 * Declares saving, reading all and clearing of merchant settings, with no per-record lookup.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IMerchantSettingsRepository
{
	Task<object> SaveInTransaction(MerchantSettingsEntity entity);
	Task<IList<MerchantSettingsEntity>> GetAll();
    Task<bool> DeleteAllData();
}
