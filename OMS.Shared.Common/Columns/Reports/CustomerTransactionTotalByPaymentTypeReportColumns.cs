/*
 * Constant header texts for payment totals by store and payment method, with a payment entry count
 * beside each total.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class CustomerTransactionTotalByPaymentTypeReportColumns
    {
        public const string TableKey = "CustomerTransactionTotalByPaymentTypeReportColumns";
        public const string Store = "Store";
        public const string PaymentMethod = "Payment Method";
        public const string TotalPayment = "Total Payment";
        public const string PaymentEntryCount = "Payment Entry Count";
    }
}
