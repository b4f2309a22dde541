/*
 * Names the two unreserve actions for a sale order item, each with a Description label.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderItemUnReserveActionType
    {
        [Description("Unreserve from Sale order")]
        UnreserveFromSaleOrder,

        /// <summary>
        /// The explicit 1 matches the value it would get implicitly.
        /// </summary>
        [Description("Un Reserve And Leave Open")]
        UnReserveAndLeaveOpen = 1,
    }
}
