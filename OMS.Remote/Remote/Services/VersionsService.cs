/*
 * Each call maps the app mode to a version channel: Default gives Client, and every other mode
 * gives ClientPointOfSale. The channel is sent with the request, under the Version root segment
 * set in the constructor.
 */
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Enums;
using OMS.Models.Shared.Version;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using VersionType = OMS.Shared.Common.Enums.VersionType;

namespace OMS.Remote.Services;

/// <summary>
/// Checks the running client version against the server and looks up update links, picking the
/// client or point-of-sale channel from the app mode.
/// </summary>
public class VersionsService
{
    private readonly HttpApiClient _httpClient;
    private readonly IAppConfig _appConfig;
    private readonly IOfflineManager _offlineManager;

    public VersionsService(HttpApiClient httpClient, IAppConfig appConfig, IOfflineManager offlineManager)
    {
        _httpClient = httpClient;
        // The shared client is changed in place, so the calls below pass only endpoint names under
        // Version.
        _httpClient.SetRootSegments("Version");
        _appConfig = appConfig;
        _offlineManager = offlineManager;
    }

    public async Task<bool> CheckVersion(string version)
    {
        // While offline, the server is not asked at all and any version is reported as accepted.
        if (_offlineManager.IsOffline)
        {
            return true;
        }

        var model = new VersionDto
        {
            Version = version,
            VersionType = _appConfig.AppMode == ApplicationMode.Default ? VersionType.Client : VersionType.ClientPointOfSale
        };
        var result = await _httpClient.Post<VersionDto, bool>("CheckVersion", model);
        return result;
    }

    public async Task<string> GetLastVersionUri()
    {
        var versionType = _appConfig.AppMode == ApplicationMode.Default ? VersionType.Client : VersionType.ClientPointOfSale;

        // The anonymous property name VersionType is the query value the server receives.
        var result = await _httpClient.Get<object, string>("GetLastVersionUri", new { VersionType = versionType });
        return result;
    }

    public async Task<string> GetLastReleaseNotesUri()
    {
        var versionType = _appConfig.AppMode == ApplicationMode.Default ? VersionType.Client : VersionType.ClientPointOfSale;

        // The request goes to the GetLastReleaseNotes endpoint, not one named after this method.
        var result = await _httpClient.Get<object, string>("GetLastReleaseNotes", new { VersionType = versionType });
        return result;
    }
}
