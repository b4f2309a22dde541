/*
 * Gives each ship order line status a display text, and gives the first six members a hex colour
 * as well. NotReadyToShip is 0, so default(ShipOrderItemStatus) reads as not ready to ship.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders
{
    /// <summary>
    /// Readiness of a ship order line.
    /// </summary>
    public enum ShipOrderItemStatus
    {
        [Description("Not Ready to Ship")]
        [StatusColor("#F57C00")]
        NotReadyToShip = 0,

        /// <summary>
        /// RequiresAttention is displayed as "Ready 75%", so the label does not follow the name.
        /// </summary>
        [Description("Ready 75%")]
        [StatusColor("#F57C00")]
        RequiresAttention = 1,
        
        [Description("Ready to Ship")]
        [StatusColor("#2196F3")]
        ReadyToShip = 2,
        
        [Description("Pending Workorder")]
        [StatusColor("#F57C00")]
        PendingWorkorder = 3,
        
        [Description("Shipped")]
        [StatusColor("#4CAF50")]
        Shipped = 4,

        [Description("Void")]
        [StatusColor("#F44336")]
        Void = 5,
        /// <summary>
        /// Allocated, Created and Ready have no explicit value, so they follow Void (5) and become
        /// 6, 7 and 8. Backordered is then set to 9. A member added after Void without a value
        /// would push Ready to 9, the same value as Backordered.
        /// </summary>
        [Description("Allocated")]
        Allocated,
        [Description("Created")]
        Created,
        [Description("Ready")]
        Ready,

        [Description("Backordered")]
        Backordered = 9,
        /// <summary>
        /// Values 10 to 19 and 21 have no member.
        /// </summary>
        [Description("Removed")]
        Removed = 20,
        [Description("To Be Prepared")]
        ToBePrepared = 22,
        [Description("Cancel")]
        Cancel = 23,
        [Description("New")]
        New = 24,
        [Description("Partial")]
        Partial = 25,
        /// <summary>
        /// PartialShipped (26, "Partial Shipped") and PartiallyShipped (27, "Partially Shipped")
        /// are separate members with nearly the same text. Cancel, Canceled and CancelledItem are
        /// likewise three distinct values.
        /// </summary>
        [Description("Partial Shipped")]
        PartialShipped = 26,
        [Description("Partially Shipped")]
        PartiallyShipped = 27,
        [Description("Wait")]
        Wait = 28,
        [Description("Book")]
        Book = 29,
        [Description("Canceled")]
        Canceled = 30,
        [Description("Fulfilled")]
        Fulfilled = 31,
        [Description("Verified")]
        Verified = 32,
        [Description("Not In Stock")]
        NotInStock = 33,
        [Description("Cancelled Item")]
        CancelledItem = 34,
        [Description("Sold Out Item")]
        SoldOutItem = 35,
    }
}
