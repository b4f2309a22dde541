/*
 * Holds the column-name strings and TableKey for a purchase order requests report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PurchaseOrderRequestsReportColumns
{
    public const string TableKey = nameof(PurchaseOrderRequestsReportColumns);

    public const string OrderDate = "Order Date";
    public const string SourceNumber = "Source Number";
    public const string Vendor = "Vendor";
    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string ItemQty = "Item Qty";
    public const string ItemCost = "Item Cost";
    /// <summary>
    /// TotalAmount ("Total Amount") and OrderAmount ("Order Amount") are separate columns.
    /// </summary>
    public const string TotalAmount = "Total Amount";
    public const string OrderAmount = "Order Amount";
    public const string Store = "Store";
}
