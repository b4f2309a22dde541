using MireDex.Common.IoC;
using SimpleInjector;
using OMS.ViewModels.ContainerLoadTracking;
using OMS.ViewModels.ContainerLoadTracking.Managers;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels;
using OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels;

namespace OMS.Locators.Modules;

/// <summary>
/// Registers the tracking list, its list-item view model and the init manager that supports it,
/// the quick view and the load's detailed panels.
/// </summary>
public class ContainerLoadTrackingModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<ContainerLoadTrackingListItemViewModel>();
        container.Register<ContainerLoadTrackingInitManager>();
        container.Register<ContainerLoadTrackingListViewModel>();
        container.Register<ContainerLoadTrackingQuickViewPanelViewModel>();
        container.Register<ContainerLoadOrderItemsListDetailedPanelViewModel>();
        container.Register<LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel>();
    }
}
