/*
 * Calls the server's performer dictionary endpoints, one request per method, after the constructor
 * points the injected client at its root segments. Search sends the full PerformerFilter, while
 * SearchByName sends a bare NameFilter to a separate action.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Performer;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class PerformerService : ISearchService<PerformerDto, PerformerFilter>
{
    private readonly HttpApiClient _httpClient;

    public PerformerService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "Performer");
    }

    public async Task<NameDto> Save(PerformerDto model)
    {
        // The server answers with a PerformerDto, which is returned as the NameDto the signature
        // declares.
        var performerId = await _httpClient.Post<PerformerDto, PerformerDto>("Save", model);
        return performerId;
    }

    public async Task<IList<PerformerDto>> Search(PerformerFilter filter)
    {
        var performers = await _httpClient.PostList<PerformerFilter, PerformerDto>("Search", filter);
        return performers.List;
    }

    public async Task<IList<PerformerDto>> SearchByName(NameFilter filter)
    {
        var performers = await _httpClient.PostList<NameFilter, PerformerDto>("SearchByName", filter);
        // ToList copies the result into a new list before it is returned.
        return performers.List.ToList();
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
        // The id travels in an IdModel body to the DeleteById action.
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
    }
}
