/*
 * Registers the container load order service and its report service as concrete types with the
 * container.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class ContainerLoadOrderModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<ContainerLoadOrderReportService>();
        container.Register<ContainerLoadOrderService>();
    }
}
