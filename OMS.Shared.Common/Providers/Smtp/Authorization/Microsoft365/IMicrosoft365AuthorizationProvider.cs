/*
 * Defines Microsoft 365 mail authorization: authorizing a user, loading a serialized
 * configuration, getting a general access token or a Graph access token, and reading the current
 * configuration.
 */
using System.Threading.Tasks;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365.Results;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;

public interface IMicrosoft365AuthorizationProvider
{
    Task<Microsoft365AuthConfigModel> Authorize(string userEmail = null);

    void SetConfiguration(string configurationSerialized);

    Task<Microsoft365TokenResult> GetAccessToken();

    Task<Microsoft365TokenResult> GetGraphAccessToken();

    Microsoft365AuthConfigModel GetUserData();
}
