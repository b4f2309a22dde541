using OMS.Core.Base;
using OMS.Models.Shared.Settings;

namespace OMS.Remote.Services.User;

/// <summary>
/// Client for the server's "ViewProfile" API: the current user's regional settings. The settings
/// are kept after the first load; an update changes the kept settings, and the server gets them
/// when they are sent on.
/// </summary>
public class ViewProfileService
{
    private readonly HttpApiClient _httpClient;
    private RegionalSettingsDto _regionalSettings;

    public ViewProfileService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("ViewProfile");
    }

    /// <summary>
    /// The kept settings, loaded from the server the first time; never null.
    /// </summary>
    public async Task<RegionalSettingsDto> GetCurrentUserRegionalSettings()
    {
        _regionalSettings ??= await _httpClient.Get<RegionalSettingsDto>(nameof(GetCurrentUserRegionalSettings))
                              ?? new RegionalSettingsDto();
        return _regionalSettings;
    }

    /// <summary>
    /// Keeps the given settings as the current user's (null keeps the current ones) and returns
    /// what is kept.
    /// </summary>
    public RegionalSettingsDto UpdateUserRegionalSettings(RegionalSettingsDto settings)
    {
        if (settings != null)
        {
            _regionalSettings = settings;
        }

        return _regionalSettings;
    }

    /// <summary>
    /// Sends the kept settings to the server; nothing is sent before any are kept.
    /// </summary>
    public async Task<bool> UpdateUserRegionalSettingsOnServer()
    {
        if (_regionalSettings == null)
        {
            return false;
        }

        return await _httpClient.Post<RegionalSettingsDto, bool>("UpdateUserRegionalSettings", _regionalSettings);
    }
}
