/*
 * Holds one item receipt row. The location is kept both as text and as an InventoryLocationDto,
 * with nullable unit count and cost.
 */
using OMS.Models.Shared.InventoryLocation;

namespace OMS.Models.Shared.ExcelModels;

public class ItemReceiptItemInfo
{
    public string ItemName { get; set; }
    public string Description { get; set; }
    public decimal? TotalUnits { get; set; }
    public decimal? ItemCost { get; set; }
    public string Location { get; set; }
    public InventoryLocationDto LocationModel { get; set; }
    public string Tags { get; set; }
}
