/*
 * Client for the Dictionaries/TruckType actions on NameDto records: search, save, get, name
 * uniqueness, a usage check and delete. Each is one awaited call on the shared client.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class TruckTypeService : ISearchService<NameDto, NameFilter>
{
    private readonly HttpApiClient _httpClient;

    public TruckTypeService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "TruckType");
    }

    public async Task<IList<NameDto>> Search(NameFilter filter)
    {
        var response = await _httpClient.PostList<NameFilter, NameDto>("Search", filter);
        return response.List;
    }

    public async Task<NameDto> Save(NameDto model)
    {
        return await _httpClient.Post<NameDto, NameDto>("Save", model);
    }

    public async Task<NameDto> Get(long id)
    {
        return await _httpClient.Get<object, NameDto>("Get", new { id });
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    /// <summary>
    /// IsInUse and Delete are separate calls, and Delete does not consult IsInUse. A caller that
    /// wants that guard has to call IsInUse first.
    /// </summary>
    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> Delete(long id)
    {
        // The id is posted inside a BaseDto here, not an IdModel as in the sibling services.
        return await _httpClient.Post<BaseDto, bool>("DeleteById", new BaseDto { Id = id });
    }
}
