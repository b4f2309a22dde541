/*
 * One invoice line in a payment-request email: number, invoice and due dates as text, and amount.
 */
namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    public class PaymentRequestInvoiceLine
    {
        public string Number { get; set; }
        public string InvoiceDate { get; set; }
        public string DueDate { get; set; }
        public decimal Amount { get; set; }
    }
}
