/*
 * Lists workspaces by posting a WorkspaceFilter to the "Search" action of the client, which the
 * constructor sets to the "Workspace" root segment. The reply's List is returned as is.
 */
using System.Collections.Generic;

using OMS.Core.Base;
using OMS.Models.Shared.Filter.Workspace;
using OMS.Models.Shared.Workspace;

namespace OMS.Remote.Services;

public class WorkspaceService
{
    private readonly HttpApiClient _httpClient;

    public WorkspaceService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Workspace");
    }

    public async Task<IList<WorkspaceListDto>> Search(WorkspaceFilter filter)
    {
        var response = await _httpClient.PostList<WorkspaceFilter, WorkspaceListDto>("Search", filter);
        return response.List;
    }
}
