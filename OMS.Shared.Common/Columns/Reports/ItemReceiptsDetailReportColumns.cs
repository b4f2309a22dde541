namespace OMS.Shared.Common.Columns.Reports;

/// <summary>
/// Holds the column-name strings and TableKey for an item receipts detail report.
/// </summary>
public class ItemReceiptsDetailReportColumns
{
    public const string TableKey = nameof(ItemReceiptsDetailReportColumns);

    public const string OrderType = "Order Type";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string Vendor = "Vendor";
    /// <summary>
    /// OrderTotalAmount's text is just "Order Total".
    /// </summary>
    public const string OrderTotalAmount = "Order Total";
    public const string Store = "Store";
}
