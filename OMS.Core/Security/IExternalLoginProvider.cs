/*
 * Gets Google or Microsoft ID tokens from login settings and an optional hint; results may be
 * null.
 */
using OMS.Models.Shared.Auth;

namespace OMS.Core.Security;

public interface IExternalLoginProvider
{
	Task<string?> GetGoogleIdToken(OAuthLoginSettingsModel settings, string? loginHint);
	Task<string?> GetMicrosoftIdToken(OAuthLoginSettingsModel settings, string? loginHint);
}
