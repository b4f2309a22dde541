/*
 * One row of the daily sold by vendor report, extending NameDescriptionDto with a date, sold,
 * returned and net quantities, selling price, sale and return amounts, discount, total, the vendor
 * and the manufacturer part number.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports.Vendor;

public class DailySoldByVendorListItemDto : NameDescriptionDto
{
    [SkipUtcConversion]
    public DateTime? Date { get; set; }
    public decimal SoldQty { get; set; }
    public decimal ReturnQty { get; set; }
    public decimal Qty { get; set; }
    public decimal SellingPrice { get; set; }
    public decimal SaleAmount { get; set; }
    public decimal ReturnAmount { get; set; }
    public decimal Discount { get; set; }
    public decimal TotalAmount { get; set; }
    public string VendorName { get; set; }
    public long VendorId { get; set; }
    public string ManufacturerPartNumber { get; set; }
}
