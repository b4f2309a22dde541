/*
 * Supplies constant header texts for a sales-by-color summary report, keyed by a TableKey that
 * repeats the class name. Unlike the brand, category and department summaries, it has no Percent
 * column, and its other labels use the same text.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByColorSummaryReportColumns
{
    /// <summary>
    /// TableKey is a literal string, so it must be edited by hand if the class is renamed.
    /// </summary>
    public const string TableKey = "SalesByColorSummaryReportColumns";

    public const string Color = "Color";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string Sales = "Sales";
    public const string Credits = "Credits";
    public const string Discount = "Discount";
    public const string TotalSales = "Total Sales";
    public const string TotalCost = "Total Cost";
    public const string COGS = "COGS";
    public const string LandedCost = "Landed Cost";
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
}
