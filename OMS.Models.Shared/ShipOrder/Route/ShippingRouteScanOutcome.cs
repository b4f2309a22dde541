/*
 * Outcomes of scanning an order while building a shipping route.
 */
namespace OMS.Models.Shared.ShipOrder.Route;

public enum ShippingRouteScanOutcome
{
    ValidWithAddress,

    ValidNoAddress,

    AlreadyRouted,

    Voided,

    Shipped,

    Cancelled,

    Unknown,

    WrongType,
    AlreadyOnRoute,
    CanMove,
    NotFound,
}
