using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

/// <summary>
/// Void choices for an assembly order item.
/// </summary>
public enum AssemblyOrderItemVoidActionType
{
    [Description("Unreserve Item Qty to Stock")]
    VoidItem,
    [Description("Unreserve item qty from Linked SO")]
    UnreserveFromSaleOrder,
}
