/*
 * Fetches the company's current master settings from the server's CompanyMasterSettings route.
 */
using OMS.Core.Base;
using OMS.Models.Shared;

namespace OMS.Remote.Services;

/// <summary>
/// Client for the company's master settings.
/// </summary>
public class CompanyMasterSettingsService
{
    private readonly HttpApiClient _httpClient;

    public CompanyMasterSettingsService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Sets the root route on the injected client, so the GetCurrentSettings segment is
        // appended under it.
        _httpClient.SetRootSegments("CompanyMasterSettings");
    }

    public async Task<CompanyMasterSettingsDto> GetCurrentSettingsAsync()
    {
        return await _httpClient.Get<CompanyMasterSettingsDto>("GetCurrentSettings");
    }
}
