/*
 * Declares storage for sales representatives, with lookups by local or remote ids, a full listing,
 * and a name search that returns SalesRepresentativeDto.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.SaleRep;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface ISaleRepresentativeRepository
{
    Task<object> SaveInTransaction(SaleRepresentativeEntity entity);
    Task<SaleRepresentativeEntity> GetEntityById(long id);
    Task<object> Save(SaleRepresentativeEntity entity);
    Task<IList<SaleRepresentativeEntity>> GetAll();
    Task<bool> Delete(long id);
    Task<IList<SaleRepresentativeEntity>> GetByIds(IList<long> ids);
    Task<IList<SaleRepresentativeEntity>> GetByRemoteIds(IList<long> ids);
    /// <summary>
    /// Returns DTOs, while the other lookups return entities.
    /// </summary>
    Task<IList<SalesRepresentativeDto>> Search(NameFilter customerFilter);
    Task<bool> DeleteAllData();
}
