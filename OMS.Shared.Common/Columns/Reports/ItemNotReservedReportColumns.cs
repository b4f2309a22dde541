/*
 * Holds the column-name strings and TableKey for a report of items not reserved, with quantity,
 * sales and customer columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ItemNotReservedReportColumns
{
    public const string TableKey = nameof(ItemNotReservedReportColumns);

    public const string Upc = "UPC";
    public const string Name = "Name";
    public const string MPN = "MPN";
    public const string Description = "Description";
    public const string NotReservedQty = "Not Reserved Qty";
    public const string IncomingPO = "Incoming PO Qty";
    public const string InTransitQty = "In Transit Qty";
    public const string AvailableInStock = "Available In Stock";
    /// <summary>
    /// The member is named Rate, but its text is "Item Price".
    /// </summary>
    public const string Rate = "Item Price";
    public const string TotalSales = "Total Sales";
    public const string Discount = "Discount";
    public const string Amount = "Amount";
    public const string Customer = "Customer";
    public const string Store = "Store";
}
