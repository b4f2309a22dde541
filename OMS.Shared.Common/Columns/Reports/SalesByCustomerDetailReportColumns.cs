/*
 * Defines the header texts for a per-order sales-by-customer detail report as public string
 * constants, with a TableKey equal to the class name. Each constant is only a label, and order
 * fields, money totals, cost figures and channel charges sit side by side in one flat list.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByCustomerDetailReportColumns
{
    public const string TableKey = "SalesByCustomerDetailReportColumns";

    public const string OrderType = "Order Type";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string ShipStatus = "Ship Status";
    public const string CustomerPO = "Customer PO";
    public const string Customer = "Customer";
    public const string Rep = "Rep";
    /// <summary>
    /// AltRep's text is spelled out in full as "Alternative Rep".
    /// </summary>
    public const string AltRep = "Alternative Rep";
    public const string Discount = "Discount";
    public const string ExcludedItemSales = "Excluded Item Sales";
    /// <summary>
    /// OrderAmount and OrderTotal are separate columns with different text.
    /// </summary>
    public const string OrderAmount = "Order Amount";
    public const string OrderTotal = "Order Total";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string OpenBalance = "Open Balance";
    public const string TotalCost = "Total Cost";
    public const string Store = "Store";
    public const string COGS = "COGS";
    public const string AvgCOGS = "Avg COGS";
    /// <summary>
    /// As in the other report classes here, NetValue's visible text is "Net Total".
    /// </summary>
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string LandedCost = "Landed Cost";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string Commission = "Commission";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
}
