/*
 * Gives an approved drop-ship invoice the email template id and address for its notification.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Invoice;

public class DropShipInvoiceApprovedNotificationInfo : IdModel
{
    public long? EmailTemplateId { get; set; }
    public string Email { get; set; }
}
