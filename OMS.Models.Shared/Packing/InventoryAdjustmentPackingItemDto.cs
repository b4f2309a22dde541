/*
 * Packing item for inventory adjustments. IsCaseAllocation returns false when FreightPacking or
 * its Type is null, and otherwise defers to the IsCaseAllocation extension on the type value. The
 * display name falls back from the freight packing to the pallet, and is null when neither is set.
 */
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Packing
{
    public class InventoryAdjustmentPackingItemDto : PackingItemBase
    {
        public bool IsCaseAllocation()
        {
            return this.FreightPacking?.Type != null && this.FreightPacking.Type.Value.IsCaseAllocation();
        }

        public string FreightPackingName => this.FreightPacking?.Name ?? this.Pallet?.Name;
    }
}
