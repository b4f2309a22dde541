/*
 * Defines the header texts for a line-level sales-by-item detail report, one constant per column,
 * with TableKey equal to the class name. It is the widest list here and combines order fields,
 * item attributes, quantities, prices, cost and margin figures, commission, channel charges and
 * classification columns such as brand and department. Only TotalPieces holds a format
 * placeholder, and every other value is a fixed label.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByItemDetailReportColumns
{
    public const string TableKey = "SalesByItemDetailReportColumns";

    public const string OrderType = "Order Type";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string ShipStatus = "Ship Status";
    public const string CustomerPO = "Customer PO";
    public const string GroupName = "Group Name";
    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string Color = "Color";
    public const string Size = "Size";
    /// <summary>
    /// ItemQty ("Item Qty") is a column separate from QtySold and QtyReturned.
    /// </summary>
    public const string ItemQty = "Item Qty";
    public const string Uom = "UOM";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string AvailableStock = "Available Stock";
    public const string ItemPrice = "Item Price";
    public const string TotalSales = "Total Sales";
    public const string TotalCredit = "Total Credit";
    public const string Discount = "Discount";
    public const string ItemTotalSoldAmount = "Item Total Sold Amount";
    /// <summary>
    /// The {0} is filled through string.Format, and shown unformatted the label reads "{0} Total"
    /// literally.
    /// </summary>
    public const string TotalPieces = "{0} Total";
    public const string TotalCost = "Total Cost";
    /// <summary>
    /// The constant is named Cost, but its text is "Cost Per Item".
    /// </summary>
    public const string Cost = "Cost Per Item";
    /// <summary>
    /// GrossMargin and GrossMarginPercent differ only by the trailing " %" in their text.
    /// </summary>
    public const string GrossMargin = "Gross Margin";
    public const string GrossMarginPercent = "Gross Margin %";
    public const string Customer = "Customer";
    public const string Store = "Store";
    public const string ItemClass = "Item Class";
    public const string Brand = "Brand";
    public const string Category = "Category";
    public const string Department = "Department";
    public const string CustomerType = "Customer Type";
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string AvgLandedCost = "Avg Landed Cost";
    public const string LandedCost = "Landed Cost";
    public const string CommissionPercent = "Commission %";
    public const string Commission = "Commission";
    public const string OpenBalance = "Open Balance";
    public const string BillNumber = "Bill Number";
    /// <summary>
    /// TotalCOGS, AvgCOGS and COGS are three separate headers with different text.
    /// </summary>
    public const string TotalCOGS = "Total COGS";
    public const string AvgCOGS = "Avg COGS";
    public const string COGS = "COGS";
    public const string ShippingCharge = "Shipping Charge";
    public const string GrandTotal = "Grand Total";
    public const string ChannelCommission = "Channel Commission";
    public const string ChannelFee = "Channel Fee";
    public const string FreightCharge = "Freight Charge";
    public const string OtherCost = "Other Cost";
}
