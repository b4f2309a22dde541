using OMS.Domain.Models.PurchaseOrders.RelatedSaleOrderDetailedPanelList;

namespace OMS.Domain.Models.PurchaseOrders.LinkToClt;

/// <summary>
/// The server's answer for a purchase order's link to container loads: its lines that can be
/// linked and the sale orders related to them.
/// </summary>
public class PurchaseOrderLinkToCltItemsResult
{
    public IList<PurchaseOrderLinkToCltItemModel> Items { get; set; } = new List<PurchaseOrderLinkToCltItemModel>();

    public IList<RelatedSaleOrderModel> RelatedSaleOrders { get; set; } = new List<RelatedSaleOrderModel>();
}
