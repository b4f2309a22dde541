/*
 * Flat row for one container load order item in a list, where purchase orders, bills, bill items
 * and vendors arrive as string fields ending in Str rather than as lists.
 * ContainerLoadOrderItemListItemModel has matching fields held as NameDto lists and ids.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ContainerLoadOrder;

namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadOrderItemListItemDto : BaseDto
{
    public long ContainerLoadOrderId { get; set; }
    public string ContainerLoadOrderNumber { get; set; }
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public decimal? LandedCostAmount { get; set; }
    public string PurchaseOrderIdsStr { get; set; }
    public string PurchaseOrderNamesStr { get; set; }
    public string BillIdsStr { get; set; }
    public string BillNamesStr { get; set; }
    public string BillItemIdsStr { get; set; }
    public string VendorNamesStr { get; set; }
    public ContainerLoadOrderStatus Status { get; set; }
    public string ContainerNumber { get; set; }
}
