/*
 * Declares asynchronous storage for cash registers: saving, lookup by local id, remote id or
 * hardware id, a name search that returns CashRegisterDto, and deletion.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.CashRegister;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ICashRegisterRepository
{
	Task<object> SaveInTransaction(CashRegisterEntity entity);
	Task<CashRegisterEntity> GetEntityById(long id);
	Task<object> Save(CashRegisterEntity entity);
    Task<IList<CashRegisterEntity>> GetAll();
	Task<bool> Delete(long id);
	Task<IList<CashRegisterEntity>> GetByIds(IList<long> ids);
	Task<IEnumerable<CashRegisterDto>> Search(NameFilter filter);
	/// <summary>
	/// Takes remote ids, a separate key from the local ids that GetByIds takes.
	/// </summary>
	Task<IList<CashRegisterEntity>> GetByRemoteIds(IList<long> ids);
	/// <summary>
	/// Looks up one register by a hardware id string and returns a DTO rather than an entity.
	/// </summary>
	Task<CashRegisterDto> LoadByHardwareId(string hardwareId);
	Task<bool> DeleteAllData();
}
