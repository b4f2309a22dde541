/*
 * One Slt summary row: a named entry with its warehouse and order count.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Vendor;

public class SltSummaryListItemDto : NameDto
{
    public long WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public int OrderCount { get; set; }
}
