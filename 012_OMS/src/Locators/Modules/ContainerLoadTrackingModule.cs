using MireDex.Common.IoC;
using SimpleInjector;
using OMS.ViewModels.ContainerLoadTracking;
using OMS.ViewModels.ContainerLoadTracking.Managers;

namespace OMS.Locators.Modules;

/// <summary>
/// Registers the tracking list-item view model and the init manager that supports it.
/// </summary>
public class ContainerLoadTrackingModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<ContainerLoadTrackingListItemViewModel>();
        container.Register<ContainerLoadTrackingInitManager>();
    }
}
