/*
 * One row of the negative inventory report, extending NameDto with quantity, an optional quantity
 * to reallocate, and its warehouse and inventory location.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports;

public class NegativeInventoryReportListItemDto : NameDto
{
    public string Description { get; set; }

    public decimal Qty { get; set; }

    
    public decimal? QtyToReallocate { get; set; }
    public long WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public long? ItemId { get; set; }
    public long? InventoryLocationId { get; set; }
    public string InventoryLocation { get; set; }
}
