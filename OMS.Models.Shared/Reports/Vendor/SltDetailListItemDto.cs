/*
 * One Slt detail row, extending NumberDto with order type, vendor, date and warehouse; items come
 * both as the ItemNames string and as the Items list, and the class does not link the two.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Vendor;

public class SltDetailListItemDto : NumberDto
{
    public BusinessObjectType OrderType { get; set; }
    public long VendorId { get; set; }
    public string VendorName { get; set; }
    public DateTime OrderDate { get; set; }
    public long WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public string ItemNames { get; set; }
    public IList<NameDto> Items { get; set; }
}
