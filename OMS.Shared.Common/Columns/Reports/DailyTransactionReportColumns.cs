/*
 * Constant header texts for the daily transaction report, with three table keys over one shared
 * set of columns. The columns cover status and number, sales figures, taxes, payment methods,
 * taxable and exempt splits, account use, totals, channel and customer.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class DailyTransactionReportColumns
    {
        /// <summary>
        /// TableKey, PosTableKey and EcpTableKey are three distinct strings. Anything stored under
        /// one key is not found under another, even though the column texts are the same.
        /// </summary>
        public const string TableKey = "DailyTransactionReportColumns";
        public const string PosTableKey = "PosDailyTransactionReportColumns";
        public const string EcpTableKey = "EcpDailyTransactionReportColumns";
        public const string Status = "Status";
        public const string Number = "Number";
        public const string Date = "Date";
        public const string Cogs = "COGS";
        public const string Adjustments = "Adjustments";
        public const string Sales = "Sales";
        public const string Returns = "Returns";
        public const string Discount = "Discount";
        public const string NetSales = "Net Sales";
        public const string Taxes = "Taxes";
        public const string Cash = "Cash";
        public const string Check = "Check";
        public const string CreditCard = "Credit Card";
        public const string GiftCard = "Gift Card";
        public const string Voucher = "Voucher";
        public const string Warehouse = "Warehouse";
        public const string TaxableSales = "Taxable Sales";
        public const string NonTaxableSales = "Non Taxable Sales";
        public const string TaxExemptSale = "Tax Exempt Sale";
        public const string LandedCost = "Landed Cost";
        public const string GiftCardSales = "Gift Card Sales";
        public const string VoucherSales = "Voucher Sales";
        /// <summary>
        /// OnAccount and AppliedOnAccount have distinct texts, "On Account" and "Applied On
        /// Account". The end-of-day sets write "Applied on Account" with a lowercase "on", which a
        /// case-sensitive match treats as a different string.
        /// </summary>
        public const string OnAccount = "On Account";
        public const string AppliedOnAccount = "Applied On Account";
        public const string TotalSale = "Total Sale";
        public const string TotalPayment = "Total Payment";
        public const string Total = "Total";
        public const string Channel = "Channel";
        public const string Customer = "Customer";
    }
}
