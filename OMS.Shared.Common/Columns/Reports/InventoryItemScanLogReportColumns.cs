/*
 * Holds the column-name strings and TableKey for an inventory item scan log report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryItemScanLogReportColumns
{
    public const string TableKey = nameof(InventoryItemScanLogReportColumns);

    public const string Date = "Date";
    public const string ItemName = "Item Name";
    /// <summary>
    /// Here ItemDescription's text is just "Description".
    /// </summary>
    public const string ItemDescription = "Description";
    public const string AvailableQty = "Available Qty";
    public const string AdjustedQty = "Adjusted Qty";
    public const string UOM = "UOM";
    public const string MachineNumber = "Machine #";
}
