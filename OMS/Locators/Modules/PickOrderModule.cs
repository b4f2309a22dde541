/*
 * Registers the pick order list and list item view models and the pick order, pick order item and
 * report services, all by concrete type.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.ViewModels.PickOrder.List;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class PickOrderModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<PickOrderListItemViewModel>();
        container.Register<PickOrderListViewModel>();

        container.Register<PickOrderService>();
        container.Register<PickOrderItemService>();
        container.Register<PickOrderReportService>();
    }
}
