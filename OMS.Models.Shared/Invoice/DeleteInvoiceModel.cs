/*
 * Deletion options for one invoice: skip reverting ship orders, the consignment mode, and a
 * reason.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.Invoice;

public class DeleteInvoiceModel : IdModel
{
    public bool DontRevertRelatedShipOrders { get; set; }

    public DeleteConsignmentMode DeleteConsignmentMode { get; set; }

    public string Reason { get; set; }
}
