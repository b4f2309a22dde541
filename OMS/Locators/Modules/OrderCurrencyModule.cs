/*
 * Registers the order currency item mapper and view model by concrete type; the module class is
 * internal to its assembly.
 */
using MireDex.Common.IoC;
using OMS.Domain.Mappers.Orders;
using OMS.ViewModels.Orders.Currency;
using SimpleInjector;

namespace OMS.Locators.Modules;

internal class OrderCurrencyModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<OrderCurrencyItemMapper>();
        container.Register<OrderCurrencyItemViewModel>();
    }
}
