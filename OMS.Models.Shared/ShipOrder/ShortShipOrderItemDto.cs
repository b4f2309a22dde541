/*
 * Carries a ship order item's quantity, item data, weight, rate and dimensions.
 */
using OMS.Shared.Common.Enums.Item;
using Newtonsoft.Json;

namespace OMS.Models.Shared.ShipOrder;

public class ShortShipOrderItemDto
{
    public long ShipOrderId { get; set; }

    public long ShipOrderItemId { get; set; }

    public decimal? Qty { get; set; }

    /// <summary>
    /// Newtonsoft skips CountQty and CBM, so both come back null after deserialization and are
    /// never sent in JSON.
    /// </summary>
    [JsonIgnore]
    public decimal? CountQty { get; set; }

    public string? ItemName { get; set; }

    public string? Description { get; set; }

    public long ItemId { get; set; }

    public ItemType ItemType { get; set; }

    public decimal? ItemWeight { get; set; }

    public decimal? Rate { get; set; }

    public decimal? Width { get; set; }
    public decimal? Length { get; set; }
    public decimal? Height { get; set; }

    [JsonIgnore]
    public decimal? CBM { get; set; }
}
