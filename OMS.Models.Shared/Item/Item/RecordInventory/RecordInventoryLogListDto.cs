/*
 * Presents a recorded inventory count in a list: the log fields plus display names for the item,
 * warehouse and location, the item's barcode and description, and the user name. It derives from
 * BaseUidDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item.RecordInventory;

public class RecordInventoryLogListDto : BaseUidDto
{
    public DateTime Date { get; set; }
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemBarcode { get; set; }
    public string ItemDescription { get; set; }
    public decimal? Qty { get; set; }
    public long WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public long? InventoryLocationId { get; set; }
    public string InventoryLocationName { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string UserName { get; set; }
    public string Note { get; set; }
}
