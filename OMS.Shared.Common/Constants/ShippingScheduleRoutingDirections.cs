/*
 * Maps document types to a shipping routing direction: purchase orders and customer credits are
 * pickups, vendor credits are drop-offs, and all others get None. LabelOf returns that direction's
 * enum name, or null for None. Pickup and DropOff hold the same names as strings.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Shared.Common.Constants;

public static class ShippingScheduleRoutingDirections
{
    public static readonly string Pickup = RoutingDirection.Pickup.GetEnumName();
    public static readonly string DropOff = RoutingDirection.DropOff.GetEnumName();

    public static RoutingDirection DirectionOf(BusinessObjectType documentType)
    {
        return documentType switch
        {
            BusinessObjectType.PurchaseOrder or BusinessObjectType.CustomerCredit =>
                RoutingDirection.Pickup,

            BusinessObjectType.VendorCredit =>
                RoutingDirection.DropOff,

            _ =>
                RoutingDirection.None,
        };
    }

    public static string LabelOf(BusinessObjectType documentType)
    {
        var direction = DirectionOf(documentType);

        return direction == RoutingDirection.None
            ? null
            : direction.GetEnumName();
    }
}
