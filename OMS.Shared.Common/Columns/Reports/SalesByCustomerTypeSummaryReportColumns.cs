namespace OMS.Shared.Common.Columns.Reports;

/// <summary>
/// Lists the header texts of a sales-by-customer-type summary report. It is a short set with only
/// quantities, sales, credits, discount, excluded item sales and a Total column, and TableKey
/// repeats the class name.
/// </summary>
public class SalesByCustomerTypeSummaryReportColumns
{
    public const string TableKey = "SalesByCustomerTypeSummaryReportColumns";

    public const string CustomerType = "Customer Type";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string TotalSales = "Total Sales";
    public const string TotalCredits = "Total Credits";
    public const string Discount = "Discount";
    public const string ExcludedItemSales = "Excluded Item Sales";
    public const string Total = "Total";
}
