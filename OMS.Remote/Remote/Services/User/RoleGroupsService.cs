/*
 * Exposes role-group search and lookup over the injected HTTP client, which the constructor sets
 * to the "RoleGroups" root segment before any call. Both search overloads end in the same posted
 * "Search" request.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Security;
using OMS.Models.Shared.Security;
using OMS.Remote.Services.Interfaces;
using System.Collections.Generic;

namespace OMS.Remote.Services.User;

public class RoleGroupsService : ISearchService<RoleGroupDto, RoleGroupFilter>
{
    private readonly HttpApiClient _httpClient;

    public RoleGroupsService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("RoleGroups");
    }

    public async Task<IList<RoleGroupDto>> Search(RoleGroupFilter filter)
    {
        var response = await _httpClient.PostList<RoleGroupFilter, RoleGroupDto>("Search", filter);
        return response.List.ToList();
    }

    /// <summary>
    /// Copies only Skip, Take and Name into a new RoleGroupFilter, leaving its other fields at
    /// their defaults, then reuses the full-filter search.
    /// </summary>
    public Task<IList<RoleGroupDto>> Search(NameFilter filter)
    {
        return Search(new RoleGroupFilter
        {
            Skip = filter.Skip,
            Take = filter.Take,
            Name = filter.Name
        });
    }
    
    public async Task<RoleGroupDto> Get(long? id)
    {
        return await _httpClient.Get<object, RoleGroupDto>("Get", new { id });
    }
}
