/*
 * Recalculation output: packing items and the pallet shipment map, set once in the constructor.
 * The collection references passed in are exposed unchanged through get-only properties.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common;

namespace OMS.Models.Shared.ShipOrder
{
    public class RecalculateShipOrderPackingItemsResult
    {
        public RecalculateShipOrderPackingItemsResult(List<ShipOrderPackingItemDto> packingItems, IDictionary<long, IList<PalletShipmentDto>> palletShipment)
        {
            PackingItems = packingItems;
            PalletShipment = palletShipment;
        }

        public List<ShipOrderPackingItemDto> PackingItems { get; }
        public IDictionary<long, IList<PalletShipmentDto>> PalletShipment { get; }
    }
}
