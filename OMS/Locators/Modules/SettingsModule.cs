/*
 * Adds the settings-related registrations to the SimpleInjector container when a caller invokes
 * Register, mapping three service interfaces to concrete implementations and registering every
 * other type as itself.
 */
using System.Diagnostics.CodeAnalysis;
using MireDex.Common.IoC;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Shared.Common.Managers.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.ViewModels.LtlSettings;
using OMS.ViewModels.Settings.Device;
using OMS.ViewModels.Settings.Notifications;
using OMS.ViewModels.Support;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Call;

namespace OMS.Locators.Modules
{
    [ExcludeFromCodeCoverage]
    public class SettingsModule : IIocModule
    {
        /// <summary>
        /// Registers settings providers, carrier credential screens and support widgets; all use
        /// the default lifestyle.
        /// </summary>
        public void Register(SimpleInjector.Container container)
        {
            // Resolved fresh per request, so any cached company settings must live outside this
            // instance.
            container.Register<CompanySettingsProvider>();
            // Consumers ask for ISettingsService and receive the remote SettingsService;
            // registering the same interface a second time would make SimpleInjector throw.
            container.Register<OMS.Utils.ISettingsService, OMS.Remote.Services.SettingsService>();
            container.Register<JournalBasedInventorySettingsDriver>();
            // Google and Microsoft authorization are each mapped interface to implementation, so
            // callers can depend on the abstraction rather than the concrete class.
            container.Register<OMS.Remote.IGoogleAuthorizationService, OMS.Remote.GoogleAuthorizationService>();
            container.Register<OMS.Remote.IMicrosoftAuthorizationService, OMS.Remote.MicrosoftAuthorizationService>();

            // Each carrier's credential screen is registered as its own concrete type, so a new
            // carrier needs its own line here.
            container.Register<LtlUPSCredentialsViewModel>();
            container.Register<LtlStampsCredentialsViewModel>();
            container.Register<LtlFedExCredentialsViewModel>();
            container.Register<LtlSettingsViewModel>();
            container.Register<DeviceSettingsInitManager>();
            container.Register<CompanySettingsInitManager>();

            // Registered without an interface, so consumers must depend on the concrete type.
            container.Register<LtlSettingsService>();
            container.Register<SupportChatViewModel>();
            container.Register<CallPanelWidgetViewModel>();
        }
    }
}
