/*
 * Gives the column labels of a sales-by-item-class summary report as constants, and TableKey
 * repeats the class name as a literal. Its first constant is named Class with the text "Class",
 * while the item detail and item summary reports label the same kind of value "Item Class".
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByItemClassSummaryReportColumns
{
    public const string TableKey = "SalesByItemClassSummaryReportColumns";

    public const string Class = "Class";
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
    /// The visible text is "Net Total".
    /// </summary>
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
}
