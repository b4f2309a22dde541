/*
 * Packing item for item receipts that tests for case allocation and picks a display name from the
 * freight packing, then the pallet, then the inventory location.
 */
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Models.Shared.Packing
{
    public class ItemReceiptPackingItemDto : PackingItemBase
    {
        public bool IsCaseAllocation()
        {
            // A null Type passes both inequality checks, so a freight packing with an Id but no
            // Type returns true.
            return
                this.FreightPacking?.Id != null &&
                this.FreightPacking.Type != FreightPackingType.EachAllocation &&
                this.FreightPacking.Type != FreightPackingType.Unknown;
        }

        public string PackingName => this.FreightPacking?.Name ?? this.Pallet?.Name ?? this.InventoryLocation?.Name;
    }
}
