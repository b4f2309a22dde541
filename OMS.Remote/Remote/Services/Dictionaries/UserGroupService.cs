/*
 * Client for Dictionaries/UserGroup. Search and Get return UserGroupDto, while Save and Delete
 * return only the server's bool, so the stored group is not handed back after a save.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.UserGroup;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class UserGroupService : ISearchService<UserGroupDto, UserGroupFilter>
{
    private readonly HttpApiClient _httpClient;

    public UserGroupService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "UserGroup");
    }

    public async Task<IList<UserGroupDto>> Search(UserGroupFilter filter)
    {
        var result = await _httpClient.PostList<UserGroupFilter, UserGroupDto>("Search", filter);

        return result.List;
    }

    public async Task<UserGroupDto> Get(long id)
    {
        return await _httpClient.Get<object, UserGroupDto>("Get", new { id });
    }

    public async Task<bool> Save(UserGroupDto model)
    {
        return await _httpClient.Post<UserGroupDto, bool>("Save", model);
    }

    public async Task<bool> Delete(long id)
    {
        // Posts to "Delete", not "DeleteById" as most sibling services do, with the id wrapped in
        // an IdModel.
        return await _httpClient.Post<IdModel, bool>("Delete", new IdModel {Id = id});
    }

    public async Task<bool> IsNameUnique(long? id, string name)
    {
        // The action here is "IsNameUnique", and id and name go in one query object.
        return await _httpClient.Get<object, bool>("IsNameUnique", new {id, name});
    }
}
