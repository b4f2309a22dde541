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
        [Attributes.Name("Dropship"), Description("DropShip")]
        DropShip = 8,

        [Attributes.Name("Shipped"), Description("Shipped")]
        Shipped = 9,
        [Attributes.Name("Complete"), Description("Complete")]
        Complete = 10,
        [Attributes.Name("Create"), Description("Create")]
        Create = 11,
        [Description("Add Item With Zero Qty")]
        AddItemWithZeroQty = 12,
        [Description("Add To Sale Order")]
        AddToSaleOrder = 13,
        [Description("All")]
        All = 14,
        [Description("Allocate From Stock")]
        AllocateFromStock = 15,
        [Description("As Delivery")]
        AsDelivery = 16,
        [Description("As Pickup")]
        AsPickup = 17,
        [Description("As Walk In")]
        AsWalkIn = 18,
        [Description("Cancellation")]
        Cancellation = 19,
        [Description("Delivery Action")]
        DeliveryAction = 20,
        [Description("In Process")]
        InProcess = 21,
        [Description("Not Specified")]
        NotSpecified = 22,
        [Description("Pickup Action")]
        PickupAction = 23,
        [Description("Ship")]
        Ship = 24,
        [Description("Ship Order")]
        ShipOrder = 25,
        [Description("Ship To")]
        ShipTo = 26,
        [Description("Shipment")]
        Shipment = 27,
        [Description("Take With")]
        TakeWith = 28,
        [Description("Transfer From Other Store")]
        TransferFromOtherStore = 29,
        [Description("Scan Not Processed")]
        ScanNotProcessed = 30,
    }
}
