/*
 * Names the actions available when deleting a transfer order request, each with a Description
 * text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ActionsManager;

public enum TransferOrderRequestDeleteActionType
{
    [Description("Void Qty from Sale Order")]
    VoidSaleOrderItemQty,
    [Description("Unreserve from Sale order")]    
    UnreserveSaleOrderItemQty,

    /// <summary>
    /// The first two members take 0 and 1 implicitly, so Default at 2 leaves no gap.
    /// </summary>
    [Description("Default")]
    Default = 2,
    [Description("Unreserve Sale Orders")]
    UnreserveSaleOrders = 3,
}
