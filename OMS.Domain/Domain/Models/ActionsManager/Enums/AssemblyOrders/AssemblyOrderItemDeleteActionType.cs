/*
 * Choices for deleting an item from an assembly order, with Description captions; the implicit 0
 * to 2 run straight into the explicit 3 to 5.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderItemDeleteActionType
{
    [Description("Unreserve Item Qty to Stock")]
    DeleteItem,
    [Description("Unlink qty from related PO")]
    UnlinkFromPurchaseOrder,
    [Description("Unreserve item qty from Linked SO")]
    UnreserveFromSaleOrder,

    [Description("Bring Then Delete")]
    BringThenDelete = 3,
    [Description("Delete")]
    Delete = 4,
    [Description("Receive Then Delete")]
    ReceiveThenDelete = 5,
}
