/*
 * Holds the column-name strings and TableKey for an item sold history report. The columns cover
 * sales, costs, net result and item grouping.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ItemSoldHistoryReportColumns
{
    public const string TableKey = nameof(ItemSoldHistoryReportColumns);

    public const string Upc = "UPC";
    public const string Name = "Name";
    public const string Mpn = "MPN";
    public const string Description = "Description";
    public const string SoldQty = "Sold Qty";
    public const string ReturnQty = "Return Qty";
    public const string TotalSold = "Total Sold";
    /// <summary>
    /// Rate is shown as "Item Price", as in ItemNotReservedReportColumns.
    /// </summary>
    public const string Rate = "Item Price";
    public const string TotalSales = "Total Sales";
    public const string Discount = "Discount";
    public const string ShippingCharge = "Shipping Charge";
    public const string TotalCost = "Total Cost";
    /// <summary>
    /// Average and total COGS, and average and plain landed cost, are kept as separate pairs of
    /// labels.
    /// </summary>
    public const string AvgCogs = "Avg COGS";
    public const string TotalCOGS = "Total COGS";
    public const string AvgLandedCost = "Avg Landed Cost";
    public const string LandedCost = "Landed Cost";
    public const string Commission = "Commission";
    public const string ShippingCost = "Shipping Cost";
    public const string OtherCost = "Other Cost";
    /// <summary>
    /// Cost reads "Cost Per Item", while TotalCost reads "Total Cost".
    /// </summary>
    public const string Cost = "Cost Per Item";
    /// <summary>
    /// NetValue reads "Net Total" and NetPercent reads "Net %".
    /// </summary>
    public const string NetValue = "Net Total";
    public const string NetPercent = "Net %";
    public const string Amount = "Amount";
    public const string Customer = "Customer";
    public const string Store = "Store";
    public const string ItemClass = "Item Class";
    public const string Brand = "Brand";
    public const string Category = "Category";
    public const string Department = "Department";
}
