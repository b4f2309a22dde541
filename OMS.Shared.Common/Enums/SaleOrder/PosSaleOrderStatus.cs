/*
 * Point of sale order statuses with display labels. All is -1, outside the real statuses, so an
 * unset field reads as Draft (0).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum PosSaleOrderStatus
    {
        [Description("All")]
        All = -1,
        [Description("Draft")]
        [Attributes.StatusColor("#757575")]
        Draft = 0,
        [Description("Pending PO")]
        [Attributes.StatusColor("#F57C00")]
        PendingPO = 1,
        [Description("In Process")]
        [Attributes.StatusColor("#2196F3")]
        InProcess = 2,
        [Description("Ready To Ship")]
        [Attributes.StatusColor("#2196F3")]
        ReadyToShip = 3,
        [Description("Partial Shipped")]
        [Attributes.StatusColor("#F57C00")]
        PartialShipped = 4,
        [Description("Partially Ready To Ship")]
        [Attributes.StatusColor("#F57C00")]
        PartiallyReadyToShip = 5,

        /// <summary>
        /// Values 6 to 11 carry a label but no color attribute, unlike Draft through
        /// PartiallyReadyToShip.
        /// </summary>
        [Description("Invoice")]
        Invoice = 6,
        [Description("Order")]
        Order = 7,
        [Description("Pending")]
        Pending = 8,
        [Description("Ready")]
        Ready = 9,
        [Description("Return")]
        Return = 10,
        [Description("Ship")]
        Ship = 11,
    }
}
