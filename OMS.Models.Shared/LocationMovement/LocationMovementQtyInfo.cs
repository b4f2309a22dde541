/*
 * Extends IdQtyDto with an available quantity for location movement.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.LocationMovement;

public class LocationMovementQtyInfo : IdQtyDto
{
    public decimal AvailableQty { get; set; }
}
