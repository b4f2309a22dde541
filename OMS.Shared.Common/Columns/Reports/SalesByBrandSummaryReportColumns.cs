/*
 * Collects the column header texts of a sales-by-brand summary report as constants, with TableKey
 * holding the class name as a literal string. The values are plain labels except TotalPieces,
 * which carries a format placeholder.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByBrandSummaryReportColumns
{
    public const string TableKey = "SalesByBrandSummaryReportColumns";

    public const string Brand = "Brand";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string Sales = "Sales";
    public const string Credits = "Credits";
    public const string Discount = "Discount";
    public const string TotalSales = "Total Sales";
    public const string Percent = "Percent";
    public const string TotalCost = "Total Cost";
    public const string COGS = "COGS";
    public const string LandedCost = "Landed Cost";
    /// <summary>
    /// The constant is named NetValue, but its text reads "Net Total".
    /// </summary>
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    /// <summary>
    /// "{0}" is a composite-format placeholder, so the label reads literally unless it is passed
    /// through string.Format with one argument.
    /// </summary>
    public const string TotalPieces = "{0} Total";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
}
