/*
 * Declares saving, reading all and clearing of merchant provider settings, with no per-record
 * lookup.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IMerchantProviderSettingsRepository
{
	Task<object> SaveInTransaction(MerchantProviderSettingsEntity entity);
	Task<IList<MerchantProviderSettingsEntity>> GetAll();
    Task<bool> DeleteAllData();
}
