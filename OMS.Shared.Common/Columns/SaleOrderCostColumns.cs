/*
 * Header texts and TableKey for the sale order cost grid. It compares estimated and actual cost,
 * breaks cost into item cost, other expense and commission, and shows sale price, discount and net
 * figures per line.
 */
namespace OMS.Shared.Common.Columns
{
    public class SaleOrderCostColumns
    {
        public const string TableKey = "SaleOrder_Cost";

        public const string LineNumber = "Line #";
        public const string ItemQuickView = "Item Quick View";
        public const string UPC = "UPC";
        public const string Brand = "Brand";
        public const string Available = "Available";
        public const string Description = "Description";
        public const string UOM = "UOM";
        public const string PiecesQty = "Pieces Qty";
        public const string Settings = "Settings";
        public const string Status = "Status";
        public const string EstCost = "Est. Cost";
        public const string CostDiff = "Cost Diff";
        public const string ActualCost = "Actual Cost";
        public const string ItemCost = "Item Cost";
        public const string OtherExpense = "Other Expense";
        public const string Commission = "Commission";
        /// <summary>
        /// Unlike the invoice cost set, the per-unit cost header here is "Cost Per Unit" and the
        /// price column is "Rate Per Piece".
        /// </summary>
        public const string CostPerUnit = "Cost Per Unit";
        public const string TotalCost = "Total Cost";
        public const string RatePerPiece = "Rate Per Piece";
        public const string DiscountPercent = "Discount %";
        public const string TotalSalePrice = "Total Sale Price";
        public const string NetPercent = "Net %";
        /// <summary>
        /// Indicator's text is "Ind", and it is placed between "Net %" and "Net $".
        /// </summary>
        public const string Indicator = "Ind";
        public const string NetDollar = "Net $";
        public const string TotalNetDollar = "Total Net $";
        public const string Channel = "Channel";
    }
}
