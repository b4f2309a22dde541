/*
 * Holds one transfer order item row. Item, unit of measure and both warehouses are kept as text,
 * which Newtonsoft.Json serializes, and as nullable ids, which JsonIgnore leaves out.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.ExcelModels;

public class TransferOrderItemInfo
{
    public string ItemName { get; set; }

    [JsonIgnore]
    public long? ItemId { get; set; }

    /// <summary>
    /// Nullable, so null means no quantity was given.
    /// </summary>
    public decimal? Qty { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public string UnitOfMeasure { get; set; }

    public string WarehouseFrom { get; set; }
    [JsonIgnore]
    public long? WarehouseFromId { get; set; }

    public string WarehouseTo { get; set; }

    [JsonIgnore]
    public long? WarehouseToId { get; set; }
}
