/*
 * Numbers point-of-sale processing actions and labels them with Name and Description attributes.
 * From Shipped (9) on, every member also carries Ignore, so only None to DropShip are without it.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Pickup is 7 and DropShip is 8, with 3 to 6 unused. New entries must not reuse 7 or 8.
    /// </summary>
    public enum PointOfSaleProcessingActionType
    {
        [Attributes.Name(""), Description("")]
        None = 0,
        [Attributes.Name("Walk in"), Description("Walk in")]
        WalkIn = 1,
        [Attributes.Name("Delivery"), Description("Delivery")]
        Delivery = 2,
        [Attributes.Name("Pick up"), Description("Pick up")]
        Pickup = 7,
        /// <summary>
        /// The Name reads "Dropship" and the Description reads "DropShip", so a lookup on either
        /// text must match the case used by that attribute.
        /// </summary>
        [Attributes.Name("Dropship"), Description("DropShip")]
        DropShip = 8,

        [Attributes.Name("Shipped"), Description("Shipped")]
        [Attributes.Ignore]
        Shipped = 9,
        [Attributes.Name("Complete"), Description("Complete")]
        [Attributes.Ignore]
        Complete = 10,
        [Attributes.Name("Create"), Description("Create")]
        [Attributes.Ignore]
        Create = 11,
        /// <summary>
        /// From here on there is no Name attribute, so code reading Name finds none for these
        /// members.
        /// </summary>
        [Description("Add Item With Zero Qty")]
        [Attributes.Ignore]
        AddItemWithZeroQty = 12,
        [Description("Add To Sale Order")]
        [Attributes.Ignore]
        AddToSaleOrder = 13,
        [Description("All")]
        [Attributes.Ignore]
        All = 14,
        [Description("Allocate From Stock")]
        [Attributes.Ignore]
        AllocateFromStock = 15,
        /// <summary>
        /// Cancellation is 19. Values 16 to 18, 20, 23 and 28 are unused.
        /// </summary>
        [Description("Cancellation")]
        [Attributes.Ignore]
        Cancellation = 19,
        [Description("In Process")]
        [Attributes.Ignore]
        InProcess = 21,
        [Description("Not Specified")]
        [Attributes.Ignore]
        NotSpecified = 22,
        [Description("Ship")]
        [Attributes.Ignore]
        Ship = 24,
        [Description("Ship Order")]
        [Attributes.Ignore]
        ShipOrder = 25,
        [Description("Ship To")]
        [Attributes.Ignore]
        ShipTo = 26,
        [Description("Shipment")]
        [Attributes.Ignore]
        Shipment = 27,
        [Description("Transfer From Other Store")]
        [Attributes.Ignore]
        TransferFromOtherStore = 29,
        [Description("Scan Not Processed")]
        [Attributes.Ignore]
        ScanNotProcessed = 30,
    }
}
