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
        private bool _hasLocalChanges;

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
            _hasLocalChanges = true;
        }

        public void Decrease(long shipOrderItemId, long palletId, decimal qty)
        {
            // Decreasing an unknown pallet adds it with quantity 0 rather than failing.
            TryGet(shipOrderItemId, palletId)
                .Decrease(qty);
            _hasLocalChanges = true;
        }

        /// <summary>
        /// The company the shipment's orders belong to.
        /// </summary>
        public long CompanyId { get; set; }

        /// <summary>
        /// True once a quantity was increased or decreased here (the shipment differs from the one
        /// it was made from).
        /// </summary>
        public bool HasLocalChanges() => _hasLocalChanges;

        /// <summary>
        /// The pallet loads the shipment takes: one for every item and pallet shipping a quantity.
        /// </summary>
        public int GetPalletCount()
        {
            return _pallets.Values.Sum(items => items.Count(x => x.Qty > 0));
        }

        /// <summary>
        /// The pallets the shipment is assigned to: the distinct pallets shipping a quantity.
        /// </summary>
        public int GetAssignedPalletCount()
        {
            return _pallets.Values.SelectMany(items => items.Where(x => x.Qty > 0).Select(x => x.PalletId)).Distinct().Count();
        }

        /// <summary>
        /// The orders the shipment splits into, one group an item: an order for each pallet the
        /// item ships a quantity from. An item shipped from one pallet gives a single-order group.
        /// </summary>
        public IList<OrderDto[]> GetOrders()
        {
            return _pallets
                .Select(pair => pair.Value
                    .Where(x => x.Qty > 0)
                    .Select(x => new OrderDto
                    {
                        ShipOrderItemId = pair.Key,
                        PalletId = x.PalletId,
                        Qty = x.Qty,
                        CompanyId = CompanyId
                    })
                    .ToArray())
                .Where(x => x.Length > 0)
                .ToList();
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
