/*
 * Links one ship order, and optionally one of its items and a packing item, to pallet and box
 * names and a packed quantity.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Packing;

public class PackingAllocationDto
{
    public long? PackingItemId { get; set; }
    public long ShipOrderId { get; set; }
    public long? ShipOrderItemId { get; set; }
    public string PalletName { get; set; }
    public string BoxName { get; set; }
    public decimal? PackedQty { get; set; }
    /// <summary>
    /// Newtonsoft.Json skips this property on both serialize and deserialize.
    /// </summary>
    [JsonIgnore] public ShipOrderPackingItemDto PackingItem { get; set; }
}
