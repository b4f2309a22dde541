/*
 * One purchase order line to link to a container load order: the item, its PO quantity, an
 * optional quantity to link and the target ContainerLoadWithQtyDto.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.PurchaseOrders.LinkToClt;

public class PurchaseOrderLinkToCltItemModel : IdModel
{
    public Guid InternalUniqueId { get; set; }
    public SellingItemModel Item { get; set; }
    public decimal PoQty { get; set; }
    public decimal? LinkToCltQty { get; set; }
    public ContainerLoadWithQtyDto Order { get; set; }
}
