/*
 * Defines the header texts for a sold-by-vendor report as constants, with TableKey equal to the
 * class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SoldByVendorReportColumns
{
    public const string TableKey = "SoldByVendorReportColumns";

    public const string Name = "Name";
    public const string ManufacturePartNumber = "MPN";
    public const string Description = "Description";
    public const string SoldQty = "Sold Qty";
    public const string ReturnQty = "Return Qty";
    /// <summary>
    /// Rate shows as "Item Price" and TotalRate as "Total Sales", so the names and texts differ.
    /// </summary>
    public const string Rate = "Item Price";
    public const string TotalRate = "Total Sales";
    public const string Discount = "Discount";
    public const string Vendor = "Vendor";
    public const string NonTaxableSales = "Non Taxable Sales";
    public const string Amount = "Amount";
}
