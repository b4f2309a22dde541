/*
 * One row of the sold by vendor report, extending NameDescriptionDto and implementing
 * ICategoryRelation, with ordered and optional returned quantities, price, rate, amount, discount,
 * taxable and non-taxable amounts, vendor, part number, categories and total sales.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.Reports.Vendor;

public class SoldByVendorListItemDto : NameDescriptionDto, ICategoryRelation
{
    public decimal Ordered { get; set; }
    public decimal? ReturnQty { get; set; }
    public decimal SellingPrice { get; set; }
    public decimal Rate { get; set; }
    public decimal Amount { get; set; }
    public decimal Discount { get; set; }
    public string VendorName { get; set; }
    public long VendorId { get; set; }
    public decimal TaxableAmount { get; set; }
    public decimal NonTaxableAmount { get; set; }
    public string ManufacturerPartNumber { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public decimal TotalSales { get; set; }
}
