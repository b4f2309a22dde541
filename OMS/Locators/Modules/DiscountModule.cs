/*
 * Binds IDiscountManager to DiscountManager, so code that asks the container for the interface
 * receives a DiscountManager.
 */
using MireDex.Common.IoC;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Managers;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class DiscountModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<IDiscountManager, DiscountManager>();
    }
}
