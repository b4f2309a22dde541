/*
 * Input for recalculating packing items. The constructor stores the packing items, the ship order
 * items, the pallet shipments keyed by a long id and a flag for also recalculating pallets. The
 * properties are get-only, but the lists and dictionary are stored as passed, so changes made to
 * them elsewhere show through this object.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common;

namespace OMS.Models.Shared.ShipOrder
{
    public class RecalculateShipOrderPackingItemsDto
    {
        public RecalculateShipOrderPackingItemsDto(List<ShipOrderPackingItemDto> packingItems, List<ShipOrderItemDto> shipOrderItems, 
            IDictionary<long, IList<PalletShipmentDto>> palletShipment, bool recalculatePallets)
        {
            PackingItems = packingItems;
            ShipOrderItems = shipOrderItems;
            PalletShipment = palletShipment;
            RecalculatePallets = recalculatePallets;
        }

        public List<ShipOrderPackingItemDto> PackingItems { get; }
        public List<ShipOrderItemDto> ShipOrderItems { get; }
        public IDictionary<long, IList<PalletShipmentDto>> PalletShipment { get; }
        public bool RecalculatePallets { get; }
    }
}
