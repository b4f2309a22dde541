/*
 * Lists the actions that can follow voiding a purchase order item, each with a Description
 * attribute holding its label text.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.PurchaseOrders
{
    public enum PurchaseOrderItemVoidActionType
    {
        [Description("Create PO Requests for left QTY if they are needed")]
        CreateRequestsForLeftQty,

        [Description("Void SO QTY from Sale Order and for Assembly order create PO Request for left QTY")]
        VoidSOQty,

        [Description("Create New Sale Order on remaining QTY. Create PO Request on remaining QTY")]
        CreateNewSO,

        [Description("Change Vendor")]
        ChangeVendor,

        [Description("Create PO Draft for left qty if the are needed")]
        CreatePoDraft,

        /// <summary>
        /// CreatePoDraft gets the implicit value 4, so this explicit 5 leaves no gap, and values
        /// run 0 to 8. The numbers differ from the delete enum, where DeleteOrderRequest is 7, so
        /// casting between the two by number does not keep meanings.
        /// </summary>
        [Description("Delete Order Request")]
        DeleteOrderRequest = 5,
        [Description("Unreserve Sale Order Item")]
        UnreserveSaleOrderItem = 6,
        [Description("Unreserve Sale Order Item And Delete Order Request")]
        UnreserveSaleOrderItemAndDeleteOrderRequest = 7,
        [Description("Void Item Only")]
        VoidItemOnly = 8,
    }
}
