/*
 * Sends the open sale order's ship orders to picking and can print the resulting pick lists. It
 * loads short ship order records for the order and keeps those of customer pick-up or send type.
 * The pick order service then turns them into pick orders. Printing runs only when the print
 * selection also includes the pick list.
 */
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.PickOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<
    SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel
{
    /// <summary>
    /// Returns true only after the report is printed; false covers both nothing sent and pick
    /// orders created without printing.
    /// </summary>
    private async Task<bool> PreSendToPickSaleOrder(IList<OrderPrintDialogTypes> createTypes, IList<OrderPrintDialogTypes> printTypes)
    {
        if (createTypes == null
            || !createTypes.Contains(OrderPrintDialogTypes.PickList)
            || Model?.Id == null)
        {
            return false;
        }

        var ids = new List<long> { Model.Id!.Value };

        var preShipOrders = await _shipOrderService.LoadShortBySaleOrders(ids);

        // Ship orders lacking an id or of other types are skipped, and an empty list is still
        // sent.
        var sendToPickIds = preShipOrders
            .Where(x => x.Id.HasValue
                        && (x.Type == ShipOrderType.CustomerPickUp || x.Type == ShipOrderType.Send))
            .Select(x => x.Id!.Value)
            .ToList();

        var pickOrders = await _pickOrderService.SendToPick(
            new SendToPickModel
            {
                Ids = sendToPickIds,
                CreationType = SendToPickOrderCreationType.MultiOrderToPickOrder,
                PickOrderForEachSHOCaseLoose = true
            }
        );

        if (printTypes == null || !printTypes.Contains(OrderPrintDialogTypes.PickList))
        {
            return false;
        }

        // Pick orders without an id are left out of the printed report.
        var pickOrderIds = pickOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

        await _pickOrderPrintService
            .PrintMultiReport(null, pickOrderIds, null, false, false, false, false);

        return true;
    }
}
