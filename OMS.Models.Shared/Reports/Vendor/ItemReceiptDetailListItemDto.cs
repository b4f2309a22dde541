/*
 * One row of the item receipt detail report, extending NumberDto with order type, vendor, date,
 * warehouse and the receipt total.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Vendor;

public class ItemReceiptDetailListItemDto : NumberDto
{
    public BusinessObjectType OrderType { get; set; }
    public long VendorId { get; set; }
    public string VendorName { get; set; }
    public DateTime OrderDate { get; set; }
    public long WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public decimal Total { get; set; }
}
