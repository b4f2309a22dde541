using OMS.Managers.Core;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.ViewModels.SaleOrder.PointOfSale;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Init.PointOfSale
{
    /// <summary>
    /// Holds the sale order service used when reloading an existing point-of-sale order.
    /// </summary>
    public class InitExistingPointOfSaleCommand : AsyncCommandBase<PointOfSaleViewModel, bool>
    {
        private readonly SaleOrderService _saleOrderService;
        public InitExistingPointOfSaleCommand(SaleOrderService saleOrderService)
        {
            _saleOrderService = saleOrderService;
        }
    }
}
