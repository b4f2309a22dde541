/*
 * Lists the choices for voiding a whole purchase order, each with Description text that users see
 * as its label. The first five members are numbered implicitly from 0.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.PurchaseOrders
{
    /// <summary>
    /// Choices offered when a whole purchase order is voided. The names and numbers match
    /// PurchaseOrderItemVoidActionType member for member.
    /// </summary>
    public enum PurchaseOrderVoidActionType
    {
        /// <summary>
        /// CreateRequestsForLeftQty is 0, so it is the default value of this enum.
        /// </summary>
        [Description("Create PO Requests for left Qty if they are needed")]
        CreateRequestsForLeftQty,

        [Description("Void SO Qty from Sale Order and for Assembly order create PO Request for left QTY")]
        VoidSOQty,

        [Description("Create New Sale Order on remaining Qty. Create PO Request on remaining QTY")]
        CreateNewSO,

        [Description("Change Vendor")]
        ChangeVendor,

        [Description("Create PO Draft for left qty if the are needed")]
        CreatePoDraft,

        /// <summary>
        /// VoidPo is 5, the value the implicit count would give after CreatePoDraft at 4, so the
        /// values run from 0 to 9 without gaps.
        /// </summary>
        [Description("Void Po")]
        VoidPo = 5,
        [Description("Void Po And Delete Order Request")]
        VoidPoAndDeleteOrderRequest = 6,
        [Description("Void Po And Unlink Order Request")]
        VoidPoAndUnlinkOrderRequest = 7,
        [Description("Void Po And Unreserve Sale Order Item")]
        VoidPoAndUnreserveSaleOrderItem = 8,
        [Description("Void Po And Unreserve Sale Order Item And Delete Order Request")]
        VoidPoAndUnreserveSaleOrderItemAndDeleteOrderRequest = 9,
    }
}
