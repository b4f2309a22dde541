/*
 * Supplies Microsoft 365 sign-in settings for SMTP authorization by overriding the base
 * initialization hook to read the company's client id and tenant id.
 */
using OMS.Core.Providers;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;
using System.Threading.Tasks;

namespace OMS.Core.Email.Authorization;

public class Microsoft365AuthSettingsEx : Microsoft365AuthSettings
{
    private readonly CompanySettingsProvider _companySettingsProvider;

    public Microsoft365AuthSettingsEx(CompanySettingsProvider companySettingsProvider)
    {
        _companySettingsProvider = companySettingsProvider;
    }

    protected override async Task<Microsoft365AuthSettingsModel> InitSettingsInternal()
    {
        var companySettings = await _companySettingsProvider.Get();
        // Reuses the existing inherited instance when present; only ClientId and TenantId are
        // overwritten, and other fields keep their current values.
        _settings ??= new Microsoft365AuthSettingsModel();

        _settings.ClientId = companySettings.MicrosoftClientId;
        _settings.TenantId = companySettings.MicrosoftTenantId;

        return _settings;
    }
}
