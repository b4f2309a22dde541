/*
 * Lists the actions that can follow deleting a purchase order item. Every member after DeleteItem
 * carries a Description attribute, whose label text can be read through reflection.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.PurchaseOrders
{
    public enum PurchaseOrderItemDeleteActionType
    {
        DeleteItem,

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
        /// The six members above take implicit values 0 to 5, so this explicit 6 continues the run
        /// and values go 0 to 9 with no gap. Adding a member above this line would renumber the
        /// implicit ones but not the explicit ones.
        /// </summary>
        [Description("Delete Item Only")]
        DeleteItemOnly = 6,
        [Description("Delete Order Request")]
        DeleteOrderRequest = 7,
        [Description("Unreserve Sale Order Item")]
        UnreserveSaleOrderItem = 8,
        [Description("Unreserve Sale Order Item And Delete Order Request")]
        UnreserveSaleOrderItemAndDeleteOrderRequest = 9,
    }
}
