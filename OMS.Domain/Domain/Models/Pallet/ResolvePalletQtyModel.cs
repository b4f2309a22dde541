/*
 * Pairs a pallet id with the quantity to ship from it, and ToString formats both as text.
 */
namespace OMS.Domain.Models.Pallet
{
    public class ResolvePalletQtyModel
    {
        public long PalletId { get; set; }

        public decimal ShipQty { get; set; }


        public override string ToString()
        {
            return $"PalletId: {PalletId}, SHip Qty: {ShipQty}";
        }
    }
}
