/*
 * Constant header texts for the end-of-day cash register summary. The columns run from open and
 * close times, store, batch, register and users, through sales totals and payment methods, to cash
 * handling, deposit and chart of account.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class EndOfDayCashRegisterReportColumns
    {
        public const string TableKey = "EndOfDayCashRegisterReportColumns";
        public const string OpenDateAndTime = "Open Date & Time";
        /// <summary>
        /// EndOfDate carries the close time header, "Close Date &amp; Time", and pairs with
        /// OpenDateAndTime.
        /// </summary>
        public const string EndOfDate = "Close Date & Time";
        public const string Store = "Store";
        public const string BatchNumber = "Batch Number";
        public const string Register = "Register";
        public const string User = "User";
        public const string ClosedByUser = "Closed by User";
        public const string OpeningBalance = "Opening Balance";
        public const string Sales = "Sales";
        public const string Returns = "Returns";
        public const string Discount = "Discount";
        public const string Taxes = "Taxes";
        public const string AppliedOnAccount = "Applied on Account";
        public const string TotalPayment = "Total Payment";
        public const string Cash = "Cash";
        public const string Check = "Check";
        public const string CreditCard = "Credit Card";
        public const string GiftCard = "Gift Card";
        public const string Voucher = "Voucher";
        public const string OpenBalance = "Open Balance";
        public const string UsedFromAccount = "Used from Account";
        public const string Payout = "Payout";
        /// <summary>
        /// CashTotal, DrawCount and Discrepancy sit after Payout. TotalDeposit and ChartOfAccount
        /// end the set.
        /// </summary>
        public const string CashTotal = "Cash Total";
        public const string DrawCount = "Draw Count";
        public const string Discrepancy = "Discrepancy";
        public const string TotalDeposit = "Total Deposit";
        public const string ChartOfAccount = "Chart of Account";
    }
}
