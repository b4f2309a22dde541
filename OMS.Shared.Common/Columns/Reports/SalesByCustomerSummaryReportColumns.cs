/*
 * Provides the column labels of a sales-by-customer summary report as constants, with TableKey
 * holding the class name. Besides amounts, it has SalesCount and CreditsCount, which are count
 * columns the per-order customer detail report does not define.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByCustomerSummaryReportColumns
{
    public const string TableKey = "SalesByCustomerSummaryReportColumns";

    public const string Customer = "Customer";
    public const string Rep = "Rep";
    public const string AltRep = "Alternative Rep";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string Sales = "Sales";
    public const string Credits = "Credits";
    public const string SalesCount = "Sales Count";
    public const string CreditsCount = "Credits Count";
    public const string Discount = "Discount";
    public const string ExcludedItemSales = "Excluded Item Sales";
    /// <summary>
    /// TotalSale is singular here, while most other summaries use "Total Sales".
    /// </summary>
    public const string TotalSale = "Total Sale";
    /// <summary>
    /// The text is "Customer Open Balance", which is longer than the "Open Balance" used in the
    /// customer detail report.
    /// </summary>
    public const string CustomerOpenBalance = "Customer Open Balance";
    public const string COGS = "COGS";
    public const string Commission = "Commission";
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string LandedCost = "Landed Cost";
    public const string TotalCost = "Total Cost";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
}
