/*
 * Header texts and TableKey for the bill profit-and-loss detail grid; three of the headers read
 * "Piece / Total", so each names a per-piece figure and a total figure.
 */
namespace OMS.Shared.Common.Columns
{
    public class BillProfitAndLossDetailColumns
    {
        public const string TableKey = "BillProfitAndLossDetailColumns";

        public const string QuantitySold = "Quantity Sold";
        public const string Sales = "Sales - Piece / Total";
        public const string Cost = "Cost - Piece / Total";
        public const string Profit = "Profit - Piece / Total";
        public const string MarginPercent = "Margin %";
    }
}
