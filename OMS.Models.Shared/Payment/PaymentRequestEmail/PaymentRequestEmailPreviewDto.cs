/*
 * Returned preview of a payment-request email: subject, body, a single attachment file name, an
 * optional template id, and a list of attachments that starts empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    public class PaymentRequestEmailPreviewDto
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string AttachmentFileName { get; set; }
        public long? EmailTemplateId { get; set; }
        public IList<PaymentRequestAttachmentPreviewDto> Attachments { get; set; } = new List<PaymentRequestAttachmentPreviewDto>();
    }
}
