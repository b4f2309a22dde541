/*
 * Registers the brand opportunity service and the opportunities list and list-item view models as
 * concrete types with the container.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services.BrandOpportunity;
using OMS.ViewModels.Crm.Opportunities;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class BrandOpportunityModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<BrandOpportunityService>();
        container.Register<OpportunitiesListViewModel>();
        container.Register<OpportunitiesListItemViewModel>();
    }
}
