/*
 * Constant header texts for the daily store summary: date and store, sales, returns, discount, net
 * sales, gift card and voucher sales, and a total, under a TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class DailyStoreSummaryReportColumns
    {
        public const string TableKey = "DailyStoreSummaryReportColumns";
        public const string Date = "Date";
        public const string Store = "Store";
        public const string Sales = "Sales";
        public const string Returns = "Returns";
        public const string Discount = "Discount";
        public const string NetSales = "Net Sales";
        public const string GiftCardSales = "Gift Card Sales";
        public const string VoucherSales = "Voucher Sales";
        public const string Total = "Total";
    }
}
