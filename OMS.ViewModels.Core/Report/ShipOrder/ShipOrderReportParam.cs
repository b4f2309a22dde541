/*
 * Ship order report options, adding a flag for printing by deposit.
 */
using OMS.Domain.Models.ShipOrders;

namespace OMS.ViewModels.Core.Report.ShipOrder;

public class ShipOrderReportParam : BaseOrderReportParam<ShipOrderModel, ShipOrderItemModel>
{
    public bool PrintByDeposit { get; set; }
}
