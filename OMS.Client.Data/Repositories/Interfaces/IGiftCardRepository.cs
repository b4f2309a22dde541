/*
 * Declares gift-card storage, including lookup by card number, paged loading of new cards, and a
 * Count that pairs with Search on the same NameFilter.
 */
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IGiftCardRepository
{
    Task<GiftCardEntity> GetEntityById(long id);
    Task<object> Save(GiftCardEntity entity);
    Task<object> SaveInTransaction(GiftCardEntity entity);
    Task<IList<GiftCardEntity>> GetByRemoteIds(IList<long> ids);
    Task<GiftCardEntity> GetByNumber(string number);
    Task<IList<GiftCardEntity>> Search(Models.Shared.Base.Filter.NameFilter filter);
    Task<int> Count(Models.Shared.Base.Filter.NameFilter filter);
    /// <summary>
    /// Synchronous. Takes the number to check together with a remote id and a local id, either of
    /// which may be null.
    /// </summary>
    bool NumberUnique(string number, long? remoteId, long? id);
    /// <summary>
    /// Pages with skip and take. For example, skip 20 and take 10 asks for the third page of ten.
    /// </summary>
    Task<IList<GiftCardEntity>> LoadNew(int skip, int take);
    Task<IList<GiftCardEntity>> LoadByIds(long[] ids);
    Task<bool> DeleteAllData();
    Task<object> SaveBulk(IList<GiftCardEntity> entities);
}
