/*
 * Holds the column-name strings and TableKey for a negative inventory report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class NegativeInventoryReportColumns
{
    public const string TableKey = nameof(NegativeInventoryReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string Qty = "Qty";
    public const string InventoryLocation = "Location";
    /// <summary>
    /// Labels the "Qty to Reallocate" column, separate from plain Qty.
    /// </summary>
    public const string QtyToReallocate = "Qty to Reallocate";
    public const string Store = "Store";
}
