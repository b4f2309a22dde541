/*
 * Holds the column-name strings and TableKey for a purchase order items report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PurchaseOrderItemsReportColumns
{
    public const string TableKey = nameof(PurchaseOrderItemsReportColumns);

    /// <summary>
    /// "PO #" matches ExcelResultAfterImportColumns.PurchaseOrderNumber.
    /// </summary>
    public const string PoNumber = "PO #";
    public const string ItemName = "Item Name";
    public const string Qty = "Qty";
    public const string ExpectedDate = "Expected Date";
    public const string DestinationStore = "Destination Store";
}
