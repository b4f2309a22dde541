/*
 * Choices for voiding an assembly order item, captioned by Description attributes; the implicit 0
 * and 1 continue into the explicit 2 and 3.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderItemVoidActionType
{
    [Description("Unreserve Item Qty to Stock")]
    VoidItem,
    [Description("Unreserve item qty from Linked SO")]
    UnreserveFromSaleOrder,

    [Description("Bring Then Void")]
    BringThenVoid = 2,
    [Description("Void")]
    Void = 3,
}
