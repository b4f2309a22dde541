/*
 * Holds the column-name strings and TableKey for an inventory aging detail report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryAgingDetailReportColumns
{
    /// <summary>
    /// Taken from nameof, so the key always equals the current class name.
    /// </summary>
    public const string TableKey = nameof(InventoryAgingDetailReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string AccurateDate = "Accurate Date";
    public const string AccurateAmount = "Accurate Amount";
    public const string Qty = "Qty";
    public const string NumberOfDays = "Number of Days";
    public const string Aging = "Aging";
}
