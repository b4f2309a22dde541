/*
 * Remote contract for cash registers. It covers filtered and text searches, loading a register by
 * id or for the logged-in user, opening a register with an opening balance, and saving. It also
 * checks that names, hardware and register UIDs are unique, and generates a UID for a warehouse.
 */
using OMS.Remote.Services.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Filter;
using OMS.Domain.Models.Filter;

namespace OMS.Remote.Services
{
    public interface ICashRegisterService : ISearchService<CashRegisterListDto, CashRegisterFilter>
    {
        /// <summary>
        /// An overload alongside the inherited Search(CashRegisterFilter). It takes a
        /// SearchFilterModel and returns full CashRegisterDto items rather than list DTOs.
        /// </summary>
        Task<IList<CashRegisterDto>> Search(SearchFilterModel filter);

        Task<CashRegisterDto> Get(long id);

        Task<CashRegisterDto> Login(long cashRegisterId, decimal openBalance);

        Task<CashRegisterDto> LoadLoggedUserCashRegister();

        Task<long> Save(CashRegisterDto model);

        Task<bool> NameUnique(long? id, string name);

        Task<bool> HardwareAssigned(long? id, string hardwareId);

        /// <summary>
        /// Verilen kasa UID'sinin benzersiz olup olmadığını denetler
        /// </summary>
        Task<bool> CashRegisterUidUnique(long? id, string cashRegisterUid, long? warehouseId);

        Task<string> GetUniqueCashRegisterUid(long warehouseId);
    }
}
