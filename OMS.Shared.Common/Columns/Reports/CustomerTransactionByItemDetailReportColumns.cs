/*
 * Constant header texts for the customer transaction by item detail report. The set covers tax
 * codes and amounts, order and register, item quantities and price, sales and returns, cost and
 * profit measures, payment type, store, and item grouping fields. The TableKey equals the class
 * name.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class CustomerTransactionByItemDetailReportColumns
    {
        public const string TableKey = "CustomerTransactionByItemDetailReportColumns";
        public const string Customer = "Customer";
        public const string CustomerTaxCode = "Customer Tax Code";
        public const string ItemTaxCode = "Item Tax Code";
        public const string TaxAmount = "Tax Amount";
        /// <summary>
        /// The header is "Tax %", a rate, shown next to the TaxAmount money column.
        /// </summary>
        public const string TaxRate = "Tax %";          
        public const string Date = "Date";
        public const string OrderNumber = "Order #";
        public const string ShipStatus = "Ship Status";
        public const string Register = "Register";
        public const string ItemName = "Item Name";
        public const string ItemDescription = "Item Description";
        public const string SoldQty = "Sold Qty";
        public const string ReturnQty = "Return Qty";
        public const string ItemPrice = "Item Price";
        public const string TotalSales = "Total Sales";
        public const string TotalReturn = "Total Return";
        public const string Discount = "Discount";
        public const string Campaign = "Campaign";
        public const string ShippingCharge = "Shipping Charge";
        public const string TotalCost = "Total Cost";
        /// <summary>
        /// AvgCogs and Cogs are two columns, "Avg COGS" and "Total COGS"; the field named Cogs
        /// carries the total text. AvgLandedCost and LandedCost pair the same way, though
        /// LandedCost's text has no "Total".
        /// </summary>
        public const string AvgCogs = "Avg COGS";
        public const string Cogs = "Total COGS";
        public const string AvgLandedCost = "Avg Landed Cost";
        public const string LandedCost = "Landed Cost";
        public const string Commission = "Commission";
        public const string ShippingCost = "Shipping Cost";
        public const string OtherCost = "Other Cost";
        public const string CostPerItem = "Cost per Item";
        /// <summary>
        /// Net, NetPercent and NetAmount have three distinct texts, "Net", "Net %" and "Net
        /// Amount", so each is its own column.
        /// </summary>
        public const string Net = "Net";
        public const string NetPercent = "Net %";
        public const string NetAmount = "Net Amount";
        public const string Amount = "Amount";
        public const string PaymentType = "Payment Type";
        public const string Store = "Store";
        public const string ItemClass = "Item Class";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Department = "Department";
    }
}
