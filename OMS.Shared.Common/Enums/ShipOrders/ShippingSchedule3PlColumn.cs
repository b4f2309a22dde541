/*
 * Columns of a 3PL shipping schedule, numbered 1 through 18. None is 0 and the default.
 */
namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShippingSchedule3PlColumn
{
    None = 0,
    OrderType = 1,
    OrderNumber = 2,
    ShipOrderNumber = 3,
    Customer = 4,
    DestinationWarehouse = 5,
    ItemNumber = 6,
    ItemDescription = 7,
    Quantity = 8,
    OrderNotes = 9,
    ShipToName = 10,
    Address1 = 11,
    Address2 = 12,
    City = 13,
    State = 14,
    Zip = 15,
    Country = 16,
    Phone = 17,
    Phone2 = 18
}
