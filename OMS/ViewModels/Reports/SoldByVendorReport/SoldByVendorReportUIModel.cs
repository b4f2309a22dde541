namespace OMS.ViewModels.Reports.SoldByVendorReport;

/// <summary>
/// Row of the sold-by-vendor report as exported: its property names are the export's column keys.
/// </summary>
public class SoldByVendorReportUIModel
{
    public string Name { get; set; }
    public string MPN { get; set; }
    public string Description { get; set; }
    public decimal SoldQty { get; set; }
    public decimal? ReturnQty { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal TotalSales { get; set; }
    public decimal Discount { get; set; }
    public decimal Amount { get; set; }
    public string Vendor { get; set; }
}
