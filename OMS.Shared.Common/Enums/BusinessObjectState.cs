/*
 * Lists object states; the first four take 0 to 3, and New continues at 4.
 */
namespace OMS.Shared.Common.Enums;

public enum BusinessObjectState
{
    Regular,
    Draft,
    IsDropShip,
    BackOrder,

    New = 4,
    Quote = 5,
    SalesOrder = 6,
    Edit = 7,
    Closed = 8,
    Planning = 9,
}
