/*
 * Holds the column-name strings and TableKey for an inventory valuation summary report with asset,
 * retail and net columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryValuationSummaryReportColumns
{
    public const string TableKey = nameof(InventoryValuationSummaryReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string InStock = "In Stock";
    public const string Uom = "UOM";
    public const string AvgCogs = "Avg COGS";
    public const string AvgUnitCost = "Avg Unit Cost";
    public const string LandedCost = "Landed Cost";
    public const string AssetValue = "Asset Value";
    /// <summary>
    /// Both percent labels lead with "%", while NetPercent ends with it.
    /// </summary>
    public const string PercentOfTotalAsset = "% of Total Asset";
    public const string AvgSalesPrice = "Avg Sales Price";
    public const string RetailValue = "Retail Value";
    public const string PercentOfTotalRetail = "% of Total Retail";
    /// <summary>
    /// NetValue reads "Net Total". ItemSoldHistoryReportColumns.NetValue has the same text.
    /// </summary>
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
}
