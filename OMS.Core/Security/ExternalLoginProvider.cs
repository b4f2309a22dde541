/*
 * Obtains an OpenID Connect ID token by running an interactive sign-in with Google or Microsoft,
 * using client credentials taken from the login settings. Both methods throw
 * InvalidOperationException when the settings are missing or the provider is disabled, and return
 * null when the library hands back no token.
 */
using Google.Apis.Auth.OAuth2;
using Microsoft.Identity.Client;
using OMS.Models.Shared.Auth;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;

namespace OMS.Core.Security;

public class ExternalLoginProvider : IExternalLoginProvider
{
    private const string DefaultMicrosoftTenant = "organizations";

    public async Task<string> GetGoogleIdToken(OAuthLoginSettingsModel settings, string loginHint)
    {
        if (settings is null || !settings.GoogleEnabled)
            throw new InvalidOperationException("Google login is not configured. Set Google Client Id/Secret in Company Settings.");

        var clientSecrets = new ClientSecrets
        {
            ClientId = settings.GoogleClientId,
            ClientSecret = settings.GoogleClientSecret
        };

        // Asks only for the openid and email scopes under the fixed user key "user", with
        // EmptyGoogleSettingsDataStorage given as the credential data store.
        var credentials = await GoogleWebAuthorizationBroker.AuthorizeAsync(
            clientSecrets,
            ["openid", "email"],
            "user",
            CancellationToken.None,
            new EmptyGoogleSettingsDataStorage());

        return credentials?.Token?.IdToken;
    }

    public async Task<string> GetMicrosoftIdToken(OAuthLoginSettingsModel settings, string loginHint)
    {
        if (settings is null || !settings.MicrosoftEnabled)
            throw new InvalidOperationException("Microsoft login is not configured. Set Microsoft Client Id in Company Settings.");

        // A null, empty or whitespace tenant falls back to "organizations", giving an authority
        // path ending in /organizations.
        var tenant = string.IsNullOrWhiteSpace(settings.MicrosoftTenantId)
            ? DefaultMicrosoftTenant
            : settings.MicrosoftTenantId;

        var app = PublicClientApplicationBuilder.Create(settings.MicrosoftClientId)
            .WithAuthority($"https://login.microsoftonline.com/{tenant}", true)
            .WithRedirectUri("http://localhost")
            .Build();

        // No scopes are passed; MSAL adds its default OpenID scopes, which is enough for the ID
        // token read below. The login hint is applied only when it has text.
        var builder = app.AcquireTokenInteractive(Array.Empty<string>());
        if (!string.IsNullOrWhiteSpace(loginHint))
            builder = builder.WithLoginHint(loginHint);

        var result = await builder.ExecuteAsync();

        return result?.IdToken;
    }
}
