using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Enums.Orders;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Managers;

/// <summary>
/// Runs what follows a point-of-sale order once it is saved: the lines taken as pickup or
/// delivery get their pick order. Each saved order is processed once, whether the actions run
/// after a quick save or when the form is cleared.
/// </summary>
public class PosPostProcessingActionManager
{
    private readonly HashSet<long> _processedOrderIds = new();

    public async Task<bool> ExecuteActions(PointOfSaleViewModel viewModel, bool isClearing)
    {
        var orderId = viewModel.Model?.Id;

        // An order that was never saved has nothing to process yet.
        if (orderId == null || _processedOrderIds.Contains(orderId.Value))
        {
            return true;
        }

        var items = viewModel.OrderItems?
            .Where(x => !x.IsEmptyItem)
            .Select(x => x.Model)
            .ToList();

        if (items == null || !viewModel.CanCreatePickOrder(items))
        {
            return true;
        }

        // On clearing, the pick ticket of the outgoing order is printed with it.
        var printTypes = isClearing
            ? new List<OrderPrintDialogTypes> { OrderPrintDialogTypes.PrintPickTicket }
            : new List<OrderPrintDialogTypes>();

        var result = await viewModel.CreatePickOrder(new List<OrderPrintDialogTypes> { OrderPrintDialogTypes.PickAndHold }, printTypes);

        if (result)
        {
            _processedOrderIds.Add(orderId.Value);
        }

        return result;
    }
}
