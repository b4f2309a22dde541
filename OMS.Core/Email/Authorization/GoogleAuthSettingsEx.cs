/*
 * Supplies Google sign-in settings for SMTP authorization by overriding the base initialization
 * hook to read the company's client id and secret from CompanySettingsProvider.
 */
using OMS.Core.Providers;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;
using System.Threading.Tasks;

namespace OMS.Core.Email.Authorization;

public class GoogleAuthSettingsEx : GoogleAuthSettings
{
    private readonly CompanySettingsProvider _companySettingsProvider;

    public GoogleAuthSettingsEx(CompanySettingsProvider companySettingsProvider)
    {
        _companySettingsProvider = companySettingsProvider;
    }

    protected override async Task<GoogleAuthSettingsModel> InitSettingsInternal()
    {
        var companySettings = await _companySettingsProvider.Get();
        // Reuses the inherited settings object if one already exists, so a repeated call refreshes
        // the same instance.
        _settings ??= new GoogleAuthSettingsModel();

        _settings.ClientId = companySettings.GoogleClientId;
        _settings.ClientSecret = companySettings.GoogleClientSecret;

        return _settings;
    }
}
