/*
 * Adds one computed display name to the packing item base class.
 */
using OMS.Models.Shared.Packing;

namespace OMS.Models.Shared.CustomerCredit;

public class CustomerCreditPackingItemDto : PackingItemBase
{
    /// <summary>
    /// Uses the first non-null name, checking FreightPacking, then Pallet, then InventoryLocation.
    /// If FreightPacking exists but its Name is null, the Pallet name is used. If all three give
    /// null, the result is null.
    /// </summary>
    public string PackingName => FreightPacking?.Name ?? Pallet?.Name ?? InventoryLocation?.Name;
}
