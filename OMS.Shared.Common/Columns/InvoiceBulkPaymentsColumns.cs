/*
 * Header texts and TableKey for the invoice bulk payments grid. Two member names differ from their
 * texts: PaymentTermsType is "Terms" and TotalAmount is "Original amount".
 */
namespace OMS.Shared.Common.Columns
{
    public class InvoiceBulkPaymentsColumns
    {
        public const string TableKey = "InvoiceBulkPayments";

        public const string Number = "Number";
        public const string SaleOrderNumber = "SO #";
        public const string CustomerName = "Customer";
        public const string CustomerPONumber = "Customer PO #";
        public const string InvoiceDate = "Invoice Date";
        public const string Aging = "Aging";
        public const string PaymentTermsType = "Terms";
        public const string TotalAmount = "Original amount";
        public const string Paid = "Paid";
    }
}
