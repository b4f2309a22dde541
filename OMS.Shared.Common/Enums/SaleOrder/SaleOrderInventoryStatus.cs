/*
 * Numbers the sale order inventory statuses and gives each one a Description label, a StatusColor
 * and an Order that sets its display position.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Every entry has the same colour, so only the label and Order tell them apart. Order
    /// currently matches the numeric value.
    /// </summary>
    public enum SaleOrderInventoryStatus
    {
        [Description("")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(0)]
        None = 0,
        [Description("Not Reserved")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(1)]
        NotReserved = 1,
        [Description("Backorder")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(2)]
        Backorder = 2,
        [Description("Walk In")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(3)]
        WalkIn = 3,
        [Description("E-commerce Attention")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(4)]
        EcommerceAttention = 4,

        [Description("Partial")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(5)]
        Partial = 5,
        /// <summary>
        /// Partial and BackOrederAllocation both carry Order 5, so sorting by Order alone does not
        /// fix which comes first. From here on Order is one below the numeric value: PosComplete,
        /// for example, is 7 with Order 6.
        /// </summary>
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(5)]
        [Description("Back Oreder Allocation")]
        BackOrederAllocation = 6,
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(6)]
        [Description("Pos Complete")]
        PosComplete = 7,
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(7)]
        [Description("Po Rec DS Create PO")]
        PoRecDSCreatePO = 8,
    }
}
