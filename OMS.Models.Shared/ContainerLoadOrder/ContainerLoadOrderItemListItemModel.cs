/*
 * Row for one container load order item in a list: the order's id, number and container number,
 * the item, its landed cost and status, and linked vendors, purchase orders and bills as NameDto
 * lists plus bill item ids.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ContainerLoadOrder;

namespace OMS.Models.Shared.ContainerLoadOrder;

public class ContainerLoadOrderItemListItemModel : BaseDto
{
    public long ContainerLoadOrderId { get; set; }

    public string ContainerLoadOrderNumber { get; set; }

    public string ContainerNumber { get; set; }

    public long? ItemId { get; set; }

    public string ItemName { get; set; }

    public decimal? LandedCostAmount { get; set; }

    public IList<NameDto> Vendors { get; set; }

    public IList<long> BillItemIds { get; set; }

    public IList<NameDto> PurchaseOrders { get; set; }

    public IList<NameDto> Bills { get; set; }

    public ContainerLoadOrderStatus Status { get; set; }
}
