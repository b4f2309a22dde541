/*
 * Client for the server's shipment-container dictionary, whose records are plain
 * NameDescriptionDto values with no type of their own. Each method makes one HTTP call through the
 * injected client, whose root segments the constructor sets first. Search narrows the incoming
 * SearchFilterModel to a NameFilter before sending, and deletion posts an IdModel to DeleteById.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class ShipmentContainerService : ISearchService<NameDescriptionDto, SearchFilterModel>
{
    private readonly HttpApiClient _httpClient;

    public ShipmentContainerService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "ShipmentContainer");
    }

    public async Task<IList<NameDescriptionDto>> Search(SearchFilterModel filter)
    {
        // GetNameFilter decides what the server sees, since only the NameFilter it returns is
        // posted.
        var containers = await _httpClient.PostList<NameFilter, NameDescriptionDto>("Search", filter.GetNameFilter());
        return containers.List;
    }

    public async Task<NameDescriptionDto> Save(NameDescriptionDto model)
    {
        var container = await _httpClient.Post<NameDescriptionDto, NameDescriptionDto>("Save", model);
        return container;
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<NameDescriptionDto> Get(long id)
    {
        return await _httpClient.Get<object, NameDescriptionDto>("Get", new { id });
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> DeleteById(long id)
    {
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
    }
}
