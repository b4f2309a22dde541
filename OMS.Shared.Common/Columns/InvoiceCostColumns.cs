/*
 * Header texts and TableKey for the invoice cost grid. It covers estimated versus actual cost, the
 * parts of cost (item cost, other expense, commission), sale price and discount, and net figures.
 */
namespace OMS.Shared.Common.Columns
{
    public class InvoiceCostColumns
    {
        public const string TableKey = "Invoice_Cost";

        public const string LineNumber = "Line #";
        public const string ItemQuickView = "Item Quick View";
        public const string UPC = "UPC";
        public const string Item = "Item";
        public const string Description = "Description";
        public const string Available = "Available";
        public const string Qty = "Qty";
        public const string UOM = "UOM";
        public const string EstCost = "Est. Cost";
        public const string CostDiff = "Cost Diff";
        public const string ActualCost = "Actual Cost";
        public const string ItemCost = "Item Cost";
        public const string OtherExpense = "Other Expense";
        public const string Commission = "Commission";
        /// <summary>
        /// TotalCostPerItem's text uses a lower-case "cost": "Total cost Per Item".
        /// </summary>
        public const string TotalCostPerItem = "Total cost Per Item";
        public const string TotalCost = "Total Cost";
        public const string SalePrice = "Sale price";
        public const string DiscountPercent = "Discount %";
        public const string TotalSalePrice = "Total Sale Price";
        /// <summary>
        /// The net headers use symbols: "Net %" for NetPercent, "Net $" for NetDollar and "Total
        /// Net $" for TotalNetDollar.
        /// </summary>
        public const string NetPercent = "Net %";
        public const string NetDollar = "Net $";
        public const string TotalNetDollar = "Total Net $";
        public const string Channel = "Channel";
        /// <summary>
        /// Indicator's text is the short "Ind".
        /// </summary>
        public const string Indicator = "Ind";
    }
}
