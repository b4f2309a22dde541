/*
 * Tracks the quantity of one item shipped from one pallet, changed through Increase and Decrease,
 * and copies it into a PalletShipmentDto.
 */
namespace OMS.Shared.Common
{
    /// <summary>
    /// Item shipment model per pallet
    /// </summary>
    public class PalletItemShipmentModel
    {
        public PalletItemShipmentModel(long palletId, decimal qty = 0)
        {
            PalletId = palletId;
            Qty = qty;
        }

        public long PalletId { get; set; }

        public decimal Qty { get; private set; }

        public void Increase(decimal qty) => Qty += qty;

        /// <summary>
        /// Decrease floors at zero: a Qty of 5 minus 8 leaves 0, not -3.
        /// </summary>
        public void Decrease(decimal qty)
        {
            Qty -= qty;

            if (Qty < 0)
            {
                Qty = 0;
            }
        }

        /// <summary>
        /// Map pallet shipment to pallet shipment dto
        /// </summary>
        /// <returns></returns>
        public PalletShipmentDto Map()
        {
            return new PalletShipmentDto
            {
                PalletId = PalletId,
                ShipQty = Qty
            };
        }

        public override string ToString()
        {
            // Gives a readable form for logs and debugging, such as "PalletId: 7, Qty: 2.5".
            return $"PalletId: {PalletId}, Qty: {Qty}";
        }
    }
}
