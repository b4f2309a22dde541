/*
 * Holds the column-name strings and TableKey for an item receipts summary report with receipts,
 * credits and total.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ItemReceiptsSummaryReportColumns
{
    public const string TableKey = nameof(ItemReceiptsSummaryReportColumns);

    public const string Vendor = "Vendor";
    public const string TotalReceipts = "Total Receipts";
    public const string TotalCredits = "Total Credits";
    public const string Total = "Total";
}
