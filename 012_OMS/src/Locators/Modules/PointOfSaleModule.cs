using MireDex.Common.IoC;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init.PointOfSale;
using OMS.ViewModels.SaleOrder.Managers.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale;
using SimpleInjector;

namespace OMS.Locators.Modules;

/// <summary>
/// Registers the point of sale screens, init and item search managers, and the command that opens
/// an existing sale.
/// </summary>
public class PointOfSaleModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<PointOfSaleViewModel>();
        container.Register<PointOfSaleItemViewModel>();

        container.Register<PointOfSaleInitManager>();
        container.Register<PointOfSaleSearchItemManager>();

        // The command is transient, so each use works on a fresh instance.
        container.Register<InitExistingPointOfSaleCommand>();
    }
}
