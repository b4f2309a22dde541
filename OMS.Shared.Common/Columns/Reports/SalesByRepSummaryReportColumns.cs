/*
 * Lists the column labels of a sales-by-rep summary report as constants, with a TableKey that
 * repeats the class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByRepSummaryReportColumns
{
    public const string TableKey = "SalesByRepSummaryReportColumns";

    public const string SalesRep = "Sales Rep";
    public const string AltRep = "Alternative Rep";
    public const string QtySold = "Qty Sold";
    public const string TotalSales = "Total Sales";
    /// <summary>
    /// The text is "Qty Return", unlike the "Qty Returned" label in the other report classes here.
    /// </summary>
    public const string QtyReturned = "Qty Return";
    public const string TotalCredits = "Total Credits";
    public const string SalesCount = "Sales Count";
    public const string CreditsCount = "Credits Count";
    public const string Discount = "Discount";
    public const string ExcludedItemSales = "Excluded Item Sales";
    public const string Total = "Total";
    public const string OpenBalance = "Open Balance";
}
