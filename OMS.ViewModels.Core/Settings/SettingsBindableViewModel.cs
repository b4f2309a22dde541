/*
 * Exposes the company settings for binding. They are loaded from CompanySettingsProvider during
 * initialization and read again whenever a company-settings reload message arrives, and each
 * assignment goes through SetProperty.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.Core.Settings;

public class SettingsBindableViewModel : BaseViewModel
{
    #region Fields

    private readonly CompanySettingsProvider _companySettingsProvider;
    private CompanySettingsDto _companySettings;

    #endregion

    #region Ctor

    public SettingsBindableViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, CompanySettingsProvider companySettingsProvider) : base(navigationManager, messenger, viewParams)
    {
        _companySettingsProvider = companySettingsProvider;
    }

    #endregion

    #region Properties

    public CompanySettingsDto CompanySettings
    {
        get => _companySettings;
        set => SetProperty(() => CompanySettings, ref _companySettings, value);
    }

    #endregion

    #region Methods

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        // Loaded after the base initialization; the base result is returned as is, regardless of
        // the loaded value.
        CompanySettings = await _companySettingsProvider.Get();

        return result;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        Messenger.Register<CompanySettingsDto>(EventMessageTypes.ReloadResourcesCompanySettings, CompanySettingsUpdated, this);
    }

    private async Task CompanySettingsUpdated(CompanySettingsDto model)
    {
        // The message's payload is not used; the value shown is whatever the provider returns at
        // this point.
        CompanySettings = await _companySettingsProvider.Get();
    }
    #endregion
}
