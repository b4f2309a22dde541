/*
 * Holds the header texts of a store valuation summary report, with TableKey repeating the class
 * name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class StoreValuationSummaryReportColumns
{
    public const string TableKey = "StoreValuationSummaryReportColumns";

    public const string Name = "Name";
    public const string InStockQty = "In Stock";
    public const string LandedValue = "Landed Value";
    /// <summary>
    /// Named StoreValue, but shown as "Stock Value".
    /// </summary>
    public const string StoreValue = "Stock Value";
    public const string TotalValue = "Total Value";
}
