/*
 * Holds the column-name strings and TableKey for an inventory cost management report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryCostManagementReportColumns
{
    public const string TableKey = nameof(InventoryCostManagementReportColumns);

    public const string Date = "Date";
    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    /// <summary>
    /// The two source-number columns, one for "Added by" and one for "Used by", are separate
    /// labels.
    /// </summary>
    public const string AddedBySourceNumber = "Added by Source #";
    public const string UsedBySourceNumber = "Used by Source #";
    public const string StockQty = "Stock Qty";
    public const string AdjustQty = "Adjust Qty";
    public const string Cost = "Cost";
    public const string Store = "Store";
}
