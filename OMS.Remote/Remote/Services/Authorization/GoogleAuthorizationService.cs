using OMS.Core.Base;

namespace OMS.Remote;

public interface IGoogleAuthorizationService
{
    Task<bool> CheckGoogleAuthorizationInformationAsync();

    Task<string> GoogleAuthorizationAsync();
}

/// <summary>
/// Client for the server's Google sign-in of the company mailbox.
/// </summary>
public class GoogleAuthorizationService : IGoogleAuthorizationService
{
    private readonly HttpApiClient _httpClient;

    public GoogleAuthorizationService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("GoogleAuthorization");
    }

    /// <summary>
    /// True when the server already holds a Google authorization.
    /// </summary>
    public async Task<bool> CheckGoogleAuthorizationInformationAsync()
    {
        return await _httpClient.Get<bool>("CheckGoogleAuthorizationInformation");
    }

    /// <summary>
    /// The sign-in URL the user opens to authorize.
    /// </summary>
    public async Task<string> GoogleAuthorizationAsync()
    {
        return await _httpClient.Get<string>("GoogleAuthorization");
    }
}
