/*
 * Holds what a delayed point-of-sale print needs: the print choice, the sale order id and the
 * walk-in flag.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Managers;

public class PrintPosDelayedJob
{
    public PointOfSaleTransactionCompletedDialogResultModel PrintType { get; set; }

    public long SaleOrderId { get; set; }

    public bool IsWalkIn { get; set; }
}
