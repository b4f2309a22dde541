/*
 * Request to link one purchase order's lines, with the order Id, a FromSave flag and the line
 * items.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.PurchaseOrders.LinkToClt;

public class PurchaseOrderLinkToCltModel
{
    public long PurchaseOrderId { get; set; }
    public bool FromSave { get; set; }
    public IList<PurchaseOrderLinkToCltItemModel> Items { get; set; }
}
