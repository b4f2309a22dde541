/*
 * Lists the actions for unreserving an order item, each with display text, and a hex StatusColor
 * on every member up to UnreserveAndCheckStock.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder
{
    /// <summary>
    /// Implicit numbering runs 0 to 3, then Decrease is pinned to 5, leaving 4 unused; KeepOrderQty
    /// is 6 and UnreserveAndCheckStock 7.
    /// </summary>
    public enum UnreserveOrderItemActionType
    {
        /// <summary>
        /// None is 0 with empty display text, the default for a field of this type.
        /// </summary>
        [Description("")]
        [StatusColor("#757575")]
        None,
        [Description("Unreserve")]
        [StatusColor("#757575")]
        Unreserve,
        /// <summary>
        /// UnreserveAndBackOrder is a distinct code, 2, from BackOrder at 8, so the two do not
        /// match when values are compared.
        /// </summary>
        [Description("Unreserve & Backorder")]
        [StatusColor("#757575")]
        UnreserveAndBackOrder,
        /// <summary>
        /// Only this action is coloured red; the rest share grey.
        /// </summary>
        [Description("Unreserve & Out of Stock")]
        [StatusColor("#F44336")]
        UnreserveAndOutOfStock,
        [Description("Decrease")]
        [StatusColor("#757575")]
        Decrease = 5,
        [Description("Keep Order QTY")]
        [StatusColor("#757575")]
        KeepOrderQty,
        [Description("Unreserve & Check Stock")]
        [StatusColor("#757575")]
        UnreserveAndCheckStock,

        /// <summary>
        /// BackOrder through Cancelling take explicit values 8 to 14, continuing directly after
        /// UnreserveAndCheckStock at 7, and carry no StatusColor.
        /// </summary>
        [Description("Back Order")]
        BackOrder = 8,
        [Description("Cancel Order Line")]
        CancelOrderLine = 9,
        [Description("Freeze Current Allocation")]
        FreezeCurrentAllocation = 10,
        [Description("Not Auto Reserve")]
        NotAutoReserve = 11,
        [Description("Not Reserved")]
        NotReserved = 12,
        [Description("Zero Allocation")]
        ZeroAllocation = 13,
        [Description("Cancelling")]
        Cancelling = 14,
    }
}
