/*
 * Satisfies the search-service interface for NameDto and sets the offline root on the HTTP client.
 * Search makes no request and answers with a new empty list whatever the filter holds.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Offline;

public class OfflineService : ISearchService<NameDto, BaseFilter>
{
    private readonly HttpApiClient _httpClient;

    public OfflineService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        _httpClient.SetRootSegments("offline");
    }
    
    public Task<IList<NameDto>> Search(BaseFilter filter)
    {
        return Task.FromResult(new List<NameDto>() as IList<NameDto>);
    }
}
