/*
 * Client for Dictionaries/UserTaskType: search by UserTasksFilter, save, delete, lookup by id or
 * by UserTaskEntityType, an unfiltered GetAll, and a name check. Each is one awaited call on the
 * HttpApiClient set up in the constructor.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.UserTask;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class UserTaskTypeService : ISearchService<UserTaskTypeDto, UserTasksFilter>
{
    private readonly HttpApiClient _httpClient;

    public UserTaskTypeService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "UserTaskType");
    }

    public async Task<IList<UserTaskTypeDto>> Search(UserTasksFilter filter)
    {
        var result = await _httpClient.PostList<UserTasksFilter, UserTaskTypeDto>("Search", filter);

        return result.List;
    }

    public async Task<UserTaskTypeDto> Save(UserTaskTypeDto model)
    {
        return await _httpClient.Post<UserTaskTypeDto, UserTaskTypeDto>("Save", model);
    }

    public async Task<bool> Delete(long id)
    {
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel {Id = id});
    }

    public async Task<UserTaskTypeDto> Get(long id)
    {
        return await _httpClient.Get<object, UserTaskTypeDto>("Get", new { id });
    }

    /// <summary>
    /// Chosen by argument type: passing a UserTaskEntityType calls "GetByType" instead of "Get".
    /// The ! only silences the nullable warning and does not check the result.
    /// </summary>
    public async Task<UserTaskTypeDto> Get(UserTaskEntityType entityType)
    {
        return await _httpClient.Get<object, UserTaskTypeDto>("GetByType", new { entityType })!;
    }

    public async Task<IList<UserTaskTypeDto>> GetAll()
    {
        // nameof(GetAll) yields "GetAll", so renaming this method also changes the action
        // requested. ToList then copies the returned list.
        var result = await _httpClient.GetList<UserTaskTypeDto>(nameof(GetAll));
        return result.List.ToList();
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new {id, name});
    }
}
