/*
 * Pallet entry within a movement location, adding an available quantity to what NameQtyDto holds.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.LocationMovement;

public class MvtLocationPalletDto : NameQtyDto
{
    public decimal AvailableQty { get; set; }
}
