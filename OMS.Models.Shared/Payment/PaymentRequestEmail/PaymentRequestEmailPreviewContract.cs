/*
 * Requests a payment-request email preview for one customer, an optional user and a list of
 * invoices.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    public class PaymentRequestEmailPreviewContract
    {
        public long CustomerId { get; set; }
        public long? UserId { get; set; }
        public IList<long> InvoiceIds { get; set; } = new List<long>();
    }
}
