/*
 * Declares saving, reading all and clearing of company settings, with no lookup by id.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ICompanySettingsRepository
{
    Task<object> SaveInTransaction(CompanySettingsEntity entity);
    Task<IList<CompanySettingsEntity>> GetAll();
    Task<bool> DeleteAllData();
}
