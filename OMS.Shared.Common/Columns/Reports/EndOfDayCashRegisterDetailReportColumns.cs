/*
 * Constant header texts for the end-of-day cash register detail. It lists orders within a register
 * batch, with sales, returns, discount, tax, amount, payments and balance columns, then payment
 * type, register, user and store.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class EndOfDayCashRegisterDetailReportColumns
    {
        public const string TableKey = "EndOfDayCashRegisterDetailReportColumns";
        public const string Customer = "Customer";
        /// <summary>
        /// BatchDate's text is "Batch Date &amp; Time", while the summary set uses "Open Date &amp;
        /// Time" and "Close Date &amp; Time" for its batch times.
        /// </summary>
        public const string BatchDate = "Batch Date & Time";
        public const string BatchNumber = "Batch #";
        public const string Status = "Status";
        public const string OrderDate = "Order Date";
        public const string OrderNumber = "Order #";
        public const string TotalSales = "Total Sales";
        public const string TotalReturn = "Total Return";
        public const string Discount = "Discount";
        public const string TotalTax = "Total Tax";
        public const string Amount = "Amount";
        public const string Payments = "Payments";
        public const string OpenBalance = "Open Balance";
        /// <summary>
        /// "Used from Account" and "Applied on Account" match the summary set's texts exactly, so
        /// the two sets share those headers.
        /// </summary>
        public const string UsedFromAccount = "Used from Account";
        public const string AppliedOnAccount = "Applied on Account";
        public const string PaymentType = "Payment Type";
        public const string Register = "Register";
        public const string User = "User";
        public const string Store = "Store";
    }
}
