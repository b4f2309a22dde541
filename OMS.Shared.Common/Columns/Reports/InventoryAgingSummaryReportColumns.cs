/*
 * Holds the column-name strings and TableKey for an inventory aging summary report with day-range
 * columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryAgingSummaryReportColumns
{
    public const string TableKey = nameof(InventoryAgingSummaryReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string AvgDaysInStock = "Avg Days in Stock";
    public const string CurrentQty = "Current Qty";
    /// <summary>
    /// The bucket labels cover contiguous ranges: 1-30, 31-60, 61-90, 91-120, 121-180 and 181-365,
    /// then over 365. Each member's number is the upper bound of its range; for example, Qty90Days
    /// reads "61 - 90 Days".
    /// </summary>
    public const string Qty30Days = "1 - 30 Days";
    public const string Qty60Days = "31 - 60 Days";
    public const string Qty90Days = "61 - 90 Days";
    public const string Qty120Days = "91 - 120 Days";
    public const string Qty180Days = "121 - 180 Days";
    public const string Qty365Days = "181 - 365 Days";
    public const string QtyOver365Days = "> 365 Days";
    public const string Total = "Total";
}
