/*
 * Header texts and TableKey for the bill profit-and-loss summary grid. Several headers join two
 * figures with a slash, such as "Quantity - Sold / Remaining" and "Vendor Return - Quantity /
 * Amount", so each of those headers names a pair of values.
 */
namespace OMS.Shared.Common.Columns
{
    public class BillProfitAndLossSummaryColumns
    {
        public const string TableKey = "BillProfitAndLossSummaryColumns";

        public const string Description = "Description";
        public const string BillCost = "Bill Cost - Piece / Total";
        public const string Quantity = "Quantity - Sold / Remaining";
        public const string TotalSaleCost = "Total Sale Cost - Piece / Total";
        public const string Sales = "Sales - Piece / Total";
        public const string Profit = "Profit - Piece / Total";
        public const string MarginPercent = "Margin %";
        public const string SoldPercent = "Sold %";
        public const string VendorReturn = "Vendor Return - Quantity / Amount";
    }
}
