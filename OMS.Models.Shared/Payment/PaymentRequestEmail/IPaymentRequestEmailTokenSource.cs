using System.Collections.Generic;

namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    /// <summary>
    /// Contract for payment request email data
    /// </summary>
    public interface IPaymentRequestEmailTokenSource
    {
        /// <summary>
        /// Data used to fill a payment request email; all members are read-only.
        /// </summary>
        string CustomerDisplayName { get; }
        decimal Total { get; }
        /// <summary>
        /// Count, InvoiceIds and Invoices are separate members, so nothing in this contract keeps
        /// them in step.
        /// </summary>
        int Count { get; }
        List<long> InvoiceIds { get; }
        List<PaymentRequestInvoiceLine> Invoices { get; }
    }
}
