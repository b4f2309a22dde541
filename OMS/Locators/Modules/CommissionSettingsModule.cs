/*
 * Registers the commission rule, report, mapping and detailed-panel view models and the commission
 * service as concrete types with the SimpleInjector container.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services.CommissionSettings;
using OMS.ViewModels.Commission;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Commission.Mappings;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class CommissionSettingsModule : IIocModule
    {
        public void Register(Container container)
        {
            container.Register<CommissionSettingsRuleItemViewModel>();
            container.Register<CommissionSettingsRuleEditViewModel>();
            container.Register<CommissionPenaltiesDetailedPanelViewModel>();
            container.Register<CommissionReportListViewModel>();
            container.Register<CommissionReportItemViewModel>();
            container.Register<CommissionRulesMappingsViewModel>();
            container.Register<CommissionRulesMappingsItemViewModel>();
            container.Register<SaleOrderCommissionsDetailedPanelViewModel>();
            container.Register<CommissionNotesDetailedPanelViewModel>();
            // SimpleInjector resolves by registration rather than by order within Register, so
            // view models registered above can still take this service as a dependency.
            container.Register<CommissionService>();
        }
    }
}
