using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Remote.Services.Dictionaries;

/// <summary>
/// Client for the server's market dictionary (the company's default market is picked from it).
/// </summary>
public class MarketService
{
    private readonly HttpApiClient _httpClient;

    public MarketService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "Market");
    }

    public async Task<IList<NameDto>> Search(NameFilter filter)
    {
        return (await _httpClient.PostList<NameFilter, NameDto>("Search", filter)).List;
    }
}
