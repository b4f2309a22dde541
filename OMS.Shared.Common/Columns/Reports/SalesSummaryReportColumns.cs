/*
 * Holds two header texts, Date and Total Sales, plus a TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesSummaryReportColumns
{
    public const string TableKey = "SalesSummaryReportColumns";

    public const string Date = "Date";
    public const string TotalSales = "Total Sales";
}
