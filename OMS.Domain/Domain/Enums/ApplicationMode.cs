/*
 * Modes the application can run in; the explicit values continue on from the implicit 0 and 1.
 */
namespace OMS.Domain.Enums;

public enum ApplicationMode
{
    Default,
    PointOfSale,

    Quoting = 2,
    QuickBooks = 3,
    Single = 4,
    Manufacturing = 5,
    Cloud = 6,
}
