/*
 * Client for the Dictionaries/Tag actions, where each tag is a plain NameDto. It searches, reads,
 * creates, saves, updates by id and checks name uniqueness, each as one awaited call on the shared
 * HttpApiClient.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class TagService : ISearchService<NameDto, NameFilter>
{
    private readonly HttpApiClient _httpClient;

    public TagService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "Tag");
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

    public async Task<NameDto> Create(NameDto model)
    {
        return await _httpClient.Post<NameDto, NameDto>("Create", model);
    }

    public async Task<NameDto> UpdateById(long? id, NameDto model)
    {
        // The id and the tag travel together in a single anonymous body posted to "UpdateById".
        return await _httpClient.Post<object, NameDto>("UpdateById", new { id, model });
    }

    public async Task<NameDto> Get(long id)
    {
        return await _httpClient.Get<object, NameDto>("Get", new { id });
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        // Both id and name go in one query object, and the server's bool is returned unchanged.
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }
}
