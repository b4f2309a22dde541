/*
 * Quantity model for a pallet, with a flag saying whether it is closed.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletQtyModel : QtyModel
{
    public bool Closed { get; set; }
}
