/*
 * Choices for changing an item's quantity on an assembly order, captioned by Description
 * attributes. IncreaseQty through UnlinkFromPurchaseOrder take the implicit values 0 to 4. The
 * explicit 5 to 9 continue without a gap, so no two members share a number.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderItemChangeQtyActionType
{
    [Description("Increase Qty in AO")]
    IncreaseQty,
    [Description("Unreserve decreased Item Qty to Stock")]
    DecreaseQty,
    [Description("Decrease AO item & Decrease SO item")]
    DecreaseSaleOrderItem,
    [Description("Decrease AO item & Unreserve SO item")]
    UnreserveSaleOrderItem,
    [Description("Unlink qty from related PO")]
    UnlinkFromPurchaseOrder,

    [Description("Bring Back")]
    BringBack = 5,
    [Description("Change Manual")]
    ChangeManual = 6,
    [Description("Change Simply")]
    ChangeSimply = 7,
    [Description("Receive Change")]
    ReceiveChange = 8,
    [Description("Transfer")]
    Transfer = 9,
}
