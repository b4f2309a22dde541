/*
 * Lists the actions for deleting a transfer order item. The names and values 0 to 4 match
 * TransferOrderDeleteActionType, but the item-level members are a separate type.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.TransferOrder
{
    public enum TransferOrderItemDeleteActionType
    {
        [Description("Delete Order")]
        DeleteOrder,

        [Description("Create Requests for left Qty if they are needed")]
        CreateRequestsForLeftQty,

        [Description("Delete TO item & Unreserve SO item")]
        UnreserveSaleOrderItem,

        /// <summary>
        /// Explicit 3 and 4 follow the implicit 0 to 2, so the values are contiguous and equal to
        /// those of the order-level enum.
        /// </summary>
        [Description("Unreserve Linked Sale Order Items")]
        UnreserveLinkedSaleOrderItems = 3,
        [Description("Unreserve Linked Sale Order Items And Unreceive Related Invoices")]
        UnreserveLinkedSaleOrderItemsAndUnreceiveRelatedInvoices = 4,
    }
}
