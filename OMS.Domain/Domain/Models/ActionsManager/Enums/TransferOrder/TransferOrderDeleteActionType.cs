/*
 * Lists the actions for deleting a transfer order, each labelled by a Description attribute.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.TransferOrder
{
    public enum TransferOrderDeleteActionType
    {
        [Description("Delete Order")]
        DeleteOrder,

        [Description("Create Requests for left Qty if they are needed")]
        CreateRequestsForLeftQty,

        [Description("Delete TO & Unreserve SO items")]
        UnreserveSaleOrderItems,

        /// <summary>
        /// The three members above take 0 to 2, so these explicit 3 and 4 continue the run without
        /// a gap, keeping the values stable if implicit members are reordered.
        /// </summary>
        [Description("Unreserve Linked Sale Order Items")]
        UnreserveLinkedSaleOrderItems = 3,
        [Description("Unreserve Linked Sale Order Items And Unreceive Related Invoices")]
        UnreserveLinkedSaleOrderItemsAndUnreceiveRelatedInvoices = 4,
    }
}
