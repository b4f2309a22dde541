using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common
{
    /// <summary>
    /// Holds shipped quantity per ship order item and pallet. The dictionary passed in is the one
    /// that gets modified, not a copy. Changes made here show in the caller's dictionary, and the
    /// caller's changes show here.
    /// </summary>
    public class PalletShipmentModel
    {
        private readonly IDictionary<long, IList<PalletItemShipmentModel>> _pallets;

        public PalletShipmentModel(IDictionary<long, IList<PalletItemShipmentModel>> pallets)
        {
            _pallets = pallets;
        }

        public void Increase(long shipOrderItemId, long palletId, decimal qty)
        {
            if (!_pallets.ContainsKey(shipOrderItemId))
            {
                _pallets.Add(shipOrderItemId, new List<PalletItemShipmentModel>());
            }

            // Relies on TryGet to create a zero-quantity pallet on first use, so the first
            // Increase of 4 gives 4.
            TryGet(shipOrderItemId, palletId)
                .Increase(qty);
        }

        public void Decrease(long shipOrderItemId, long palletId, decimal qty)
        {
            // Decreasing an unknown pallet adds it with quantity 0 rather than failing.
            TryGet(shipOrderItemId, palletId)
                .Decrease(qty);
        }

        /// <summary>
        /// This read also adds missing entries, so a pallet that is only queried later appears in
        /// Map with ShipQty 0.
        /// </summary>
        public decimal GetPalletQty(long shipOrderItemId, long palletId)
        {
            return TryGet(shipOrderItemId, palletId).Qty;
        }

        /// <summary>
        /// Unlike the per-pallet overload, this returns 0 for an unknown item without adding an
        /// entry.
        /// </summary>
        public decimal GetPalletQty(long shipOrderItemId)
        {
            if (!_pallets.TryGetValue(shipOrderItemId, out var palletItems))
            {
                return 0;
            }

            return palletItems.Sum(x => x.Qty);
        }

        /// <summary>
        /// Map pallet shipment to dictionary of ShipOrderItemIds to a list of pallet shipment dtos
        /// </summary>
        /// <returns></returns>
        public IDictionary<long, IList<PalletShipmentDto>> Map()
        {
            var palletShipments = new Dictionary<long, IList<PalletShipmentDto>>();

            // Builds new dto objects, so later changes to the model do not alter a result already
            // returned.
            foreach (var (shipOrderItemId, palletItems) in _pallets)
            {
                palletShipments.Add(shipOrderItemId, palletItems.Select(x => x.Map()).ToList());
            }

            return palletShipments;
        }

        /// <summary>
        /// Never returns null. Only the first pallet with a matching id is used. If a supplied list
        /// holds the same id twice, only that first one is updated, while the per-item sum still
        /// counts both.
        /// </summary>
        private PalletItemShipmentModel TryGet(long shipOrderItemId, long palletId)
        {
            if (!_pallets.ContainsKey(shipOrderItemId))
            {
                _pallets.Add(shipOrderItemId, new List<PalletItemShipmentModel>());
            }

            var pallet = _pallets[shipOrderItemId]
                .FirstOrDefault(x => x.PalletId == palletId);

            if (pallet == null)
            {
                pallet = new PalletItemShipmentModel(palletId);

                _pallets[shipOrderItemId].Add(pallet);
            }

            return pallet;
        }
    }
}
