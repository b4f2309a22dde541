/*
 * Wraps the server's Dictionaries/ShippingMethod actions behind one injected HttpApiClient:
 * search, read, create, update, save, a name-uniqueness check, a usage check and delete. Each
 * method makes a single awaited call that names an action and returns the server's reply. Reads
 * send their parameters as anonymous objects, and writes post a model.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class ShippingMethodService : ISearchService<NameDto, SearchFilterModel>
{
    private readonly HttpApiClient _httpClient;

    public ShippingMethodService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Set once here so that every action name used below ("Search", "Save", "Get" and the
        // rest) is paired with these segments on this client.
        _httpClient.SetRootSegments("Dictionaries", "ShippingMethod");
    }

    public async Task<IList<NameDto>> Search(SearchFilterModel filter)
    {
        // The caller's SearchFilterModel becomes a NameFilter through GetNameFilter, because the
        // search action is posted with a NameFilter.
        var result = await _httpClient.PostList<NameFilter, NameDto>("Search", filter.GetNameFilter());

        return result.List;
    }

    public async Task<ShippingTypeDto> Save(ShippingTypeDto model)
    {
        return await _httpClient.Post<ShippingTypeDto, ShippingTypeDto>("Save", model);
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<ShippingTypeDto> Create(ShippingTypeDto model)
    {
        return await _httpClient.Post<ShippingTypeDto, ShippingTypeDto>("Create", model);
    }

    public async Task<ShippingTypeDto> UpdateById(long? id, ShippingTypeDto model)
    {
        // The id and the model travel together in one anonymous body posted to "UpdateById", not
        // as separate arguments.
        return await _httpClient.Post<object, ShippingTypeDto>("UpdateById", new { id, model });
    }

    public async Task<ShippingTypeDto> Get(long id)
    {
        return await _httpClient.Get<object, ShippingTypeDto>("Get", new { id });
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
