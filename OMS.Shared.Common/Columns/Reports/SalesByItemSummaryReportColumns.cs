/*
 * Collects the column labels for a sales-by-item summary report as constants, keyed by TableKey,
 * which repeats the class name. Beside item attributes and totals, it holds averages, markup, a
 * percent-of-sales column and several cost variants. TotalPieces is the only value with a format
 * placeholder.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByItemSummaryReportColumns
{
    public const string TableKey = "SalesByItemSummaryReportColumns";

    public const string GroupName = "Group Name";
    public const string ItemName = "Item Name";
    public const string ItemSku = "Item SKU";
    /// <summary>
    /// The constant is named UnitOfMeasure, but its text is the short "UOM".
    /// </summary>
    public const string UnitOfMeasure = "UOM";
    public const string ItemDescription = "Item Description";
    public const string Color = "Color";
    public const string Size = "Size";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string AvailableStock = "Available Stock";
    public const string ItemTotalSales = "Item Total Sales";
    public const string Discount = "Discount";
    public const string ItemTotalSoldAmount = "Item Total Sold Amount";
    public const string PercentOfSales = "% of Sales";
    public const string ItemAvgPrice = "Item Avg Price";
    /// <summary>
    /// Passing this through string.Format with one argument replaces {0}; otherwise the braces
    /// appear in the label.
    /// </summary>
    public const string TotalPieces = "{0} Total";
    public const string TotalCost = "Total Cost";
    public const string Markup = "Markup";
    /// <summary>
    /// AvgCogs uses mixed case in its name while TotalCOGS does not, but both texts write "COGS".
    /// </summary>
    public const string AvgCogs = "Avg COGS";
    public const string TotalCOGS = "Total COGS";
    public const string AvgLandedCost = "Avg Landed Cost";
    public const string LandedCost = "Landed Cost";
    public const string Cost = "Cost Per Item";
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string ItemClass = "Item Class";
    public const string Brand = "Brand";
    public const string Category = "Category";
    public const string Department = "Department";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string Commission = "Commission";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
    /// <summary>
    /// EcpReturn's text is "ECP Return".
    /// </summary>
    public const string EcpReturn = "ECP Return";
}
