/*
 * Classifies inventory availability with display text. The first four states also carry a
 * StatusColor hex color.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum InventoryAvailabilityType
    {
        /// <summary>
        /// The first four members take implicit values 0 to 3, which is why Total continues at 4.
        /// </summary>
        [OMS.Shared.Common.Attributes.StatusColor("#757575")]
        [Description("Not Reserved")]
        NotReserved,
        [OMS.Shared.Common.Attributes.StatusColor("#F57C00")]
        [Description("Pending PO")]
        PendingPO,
        [OMS.Shared.Common.Attributes.StatusColor("#F57C00")]
        [Description("PO In Process")]
        POInProcess,
        [OMS.Shared.Common.Attributes.StatusColor("#4CAF50")]
        [Description("In Stock")]
        InStock,

        /// <summary>
        /// Total through PurchaseOrder carry no StatusColor attribute, unlike the four states
        /// above.
        /// </summary>
        [Description("Total")]
        Total = 4,
        [Description("Available")]
        Available = 5,
        [Description("Full")]
        Full = 6,
        [Description("Backorder")]
        Backorder = 7,
        [Description("Purchase Order")]
        PurchaseOrder = 8,
    }
}
