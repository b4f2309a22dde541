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
        AddItemWithZeroQty = 12,
        AddToSaleOrder = 13,
        All = 14,
        AllocateFromStock = 15,
        AsDelivery = 16,
        AsPickup = 17,
        AsWalkIn = 18,
        Cancellation = 19,
        DeliveryAction = 20,
        InProcess = 21,
        NotSpecified = 22,
        PickupAction = 23,
        Ship = 24,
        ShipOrder = 25,
        ShipTo = 26,
        Shipment = 27,
        TakeWith = 28,
        TransferFromOtherStore = 29,
        ScanNotProcessed = 30,
    }
}
