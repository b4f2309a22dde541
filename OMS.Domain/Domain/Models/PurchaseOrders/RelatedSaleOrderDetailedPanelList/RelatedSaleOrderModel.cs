using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.PurchaseOrders.RelatedSaleOrderDetailedPanelList;

/// <summary>
/// A sale order related to a purchase order's lines, as the related sale orders panel lists it:
/// its id and number.
/// </summary>
public class RelatedSaleOrderModel : NameDto
{
}
