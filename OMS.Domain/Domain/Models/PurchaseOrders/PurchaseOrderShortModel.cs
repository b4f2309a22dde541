/*
 * Minimal purchase order reference with number and status; ToString returns PONumber, which may be
 * null.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderShortModel : IdModel
{
    public string? PONumber { get; set; }

    public PurchaseOrderStatus Status { get; set; }

    public override string ToString()
    {
        return this.PONumber;
    }
}
