/*
 * Result of updating a shipping route. Saved is the zero value.
 */
namespace OMS.Models.Shared.ShipOrder.Route;

public enum UpdateShippingRouteResultOutcome
{
    Saved,
    StopsConflict,
    CreditHold,
}
