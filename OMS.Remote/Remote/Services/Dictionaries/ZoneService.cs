/*
 * Forwards zone dictionary operations to an HTTP API under the root segments set in the
 * constructor, with no offline branch. Lookups send their arguments as anonymous query objects,
 * while searches, id-list loads, saves and deletes post a typed body. Search, SearchByName and
 * LoadByIds return the server's list object as is, while GetAll and LoadUsedBySaleOrders copy it
 * with ToList.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class ZoneService : ISearchService<ZoneDto, ZoneFilter>
{
    private readonly HttpApiClient _httpClient;

    public ZoneService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Must run before the methods below, which pass only their action names.
        _httpClient.SetRootSegments("Dictionaries", "Zone");
    }

    public async Task<ZoneDto> Get(long id)
    {
        return await _httpClient.Get<object, ZoneDto>("Get", new { id });
    }

    public async Task<ZoneDto> Save(ZoneDto model)
    {
        // Returns the saved ZoneDto, not a long as the vendor type and warehouse saves do.
        return await _httpClient.Post<ZoneDto, ZoneDto>("Save", model);
    }

    public async Task<IList<NameDto>> SearchByName(ZoneFilter filter)
    {
        return (await _httpClient.PostList<ZoneFilter, NameDto>("SearchByName", filter)).List;
    }

    public async Task<IList<ZoneDto>> Search(ZoneFilter filter)
    {
        return (await _httpClient.PostList<ZoneFilter, ZoneDto>("Search", filter)).List;
    }

    public async Task<IList<ZoneDto>> LoadByIds(IList<long> ids)
    {
        // Builds IdsModel through its constructor rather than the Ids initializer used in the
        // other services.
        return (await _httpClient.PostList<IdsModel, ZoneDto>("LoadByIds", new IdsModel(ids))).List;
    }

    public async Task<IList<NameDto>> GetAll()
    {
        return (await _httpClient.GetList<NameDto>("GetAll")).List.ToList();
    }

    public async Task<IList<NameDto>> LoadUsedBySaleOrders()
    {
        return (await _httpClient.GetList<NameDto>("LoadUsedBySaleOrders")).List.ToList();
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> Delete(long id)
    {
        // The server action here is "DeleteById", whereas the other two services call "Delete".
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
    }

    public async Task<NameDto> GetByZip(string zip)
    {
        // The zip goes as a string in the query object, and the matching zone comes back as a
        // NameDto.
        return await _httpClient.Get<object, NameDto>("GetByZip", new { zip });
    }
}
