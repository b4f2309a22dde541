using OMS.Models.Shared.Dictionaries.Pallet;

namespace OMS.Helpers.CartonLabelPrint
{
    // One pallet made from a ship order, handed to the caller's save step.
    public class PalletFinalizeGroup
    {
        public long ShipOrderId { get; set; }

        public PalletListDto Pallet { get; set; }
    }
}
