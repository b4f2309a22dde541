/*
 * Constant header texts for the average days to pay report: order type, number and memo, customer
 * and account, amount, and the Date, Due Date and Paid Date columns shown beside Days to Pay.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class AvgDaysToPayReportColumns
    {
        public const string TableKey = "AvgDaysToPayReportColumns";
        public const string OrderType = "Order Type";
        public const string DueDate = "Due Date";
        public const string OrderNumber = "Order Number";
        public const string Memo = "Memo";
        public const string Customer = "Customer";
        public const string Account = "Account";
        public const string Amount = "Amount";
        public const string Date = "Date";
        public const string PaidDate = "Paid Date";
        public const string DaysToPay = "Days to Pay";
    }
}
