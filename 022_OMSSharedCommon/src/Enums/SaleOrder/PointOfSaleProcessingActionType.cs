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

        // Read by the code, not declared in the first commit: values continue after the highest.
        PickUp = Pickup,
        [Attributes.Name("Shipped"), Description("Shipped")]
        Shipped = 9,
        [Attributes.Name("Complete"), Description("Complete")]
        Complete = 10,
        [Attributes.Name("Create"), Description("Create")]
        Create = 11,
    }
}
