/*
 * Previews one payment-request attachment: its file name and the invoices it covers, starting as
 * an empty list.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    public class PaymentRequestAttachmentPreviewDto
    {
        public string FileName { get; set; }
        public IList<long> InvoiceIds { get; set; } = new List<long>();
    }
}
