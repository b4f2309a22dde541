using OMS.Core.Base;

namespace OMS.Remote;

public interface IMicrosoftAuthorizationService
{
    Task<bool> CheckMicrosoftAuthorizationInformationAsync();

    Task<string> MicrosoftAuthorizationAsync();
}

/// <summary>
/// Client for the server's Microsoft sign-in of the company mailbox.
/// </summary>
public class MicrosoftAuthorizationService : IMicrosoftAuthorizationService
{
    private readonly HttpApiClient _httpClient;

    public MicrosoftAuthorizationService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("MicrosoftAuthorization");
    }

    /// <summary>
    /// True when the server already holds a Microsoft authorization.
    /// </summary>
    public async Task<bool> CheckMicrosoftAuthorizationInformationAsync()
    {
        return await _httpClient.Get<bool>("CheckMicrosoftAuthorizationInformation");
    }

    /// <summary>
    /// The sign-in URL the user opens to authorize.
    /// </summary>
    public async Task<string> MicrosoftAuthorizationAsync()
    {
        return await _httpClient.Get<string>("MicrosoftAuthorization");
    }
}
